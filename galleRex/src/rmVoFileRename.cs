/*
 * Copies each file in the source directory into the destination directory, renamed to the prefix,
 * an underscore and the original name with separators normalised to single underscores; call
 * Process after construction.
 */
using System.IO;

class rmVoFileRename  
{
    string m_srcDir;
    string m_dstDir;
    string m_prefix;
    string[] m_inputFiles;
        
    public rmVoFileRename(string srcDir, string dstDir, string prefix )
    {
        m_srcDir = srcDir;
        m_dstDir = dstDir;
        m_prefix = prefix;
    }

    //--------------------------------------------------------------
    
    private void ProcessFile(string pathName)
    {
        string a = m_prefix + "_" + Path.GetFileName(pathName);

        a = a.Replace(',','_');
        a = a.Replace(' ','_');
        a = a.Replace('-','_');
        // Longest runs are collapsed first, so "x - y" becomes "x___y" and then "x_y".
        a = a.Replace("____","_");
        a = a.Replace("___","_");
        a = a.Replace("__","_");

        // The destination directory is joined by plain concatenation, so it needs a trailing
        // separator; existing files are overwritten.
        File.Copy(pathName, m_dstDir + a, true);
    }
    
    //--------------------------------------------------------------

    public void Process()
    {
        // Only files directly in the source directory are listed, not subdirectories.
        m_inputFiles = Directory.GetFiles(m_srcDir);
        foreach (string f in m_inputFiles)
        {
            ProcessFile(f);
        }
    }
}

//----

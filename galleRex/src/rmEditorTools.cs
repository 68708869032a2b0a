/*
 * Offline file-maintenance helpers, each run through its Process method, which calls the steps in
 * a fixed order and keeps the results in list fields. rmToolAssetCount walks a source tree and
 * reads the "Used Assets" block of a Unity editor log. It then writes a report that marks the used
 * files and lists a delete command for every other file. rmToolFillCompare matches the top-level
 * files of two folders by case-insensitive name, reports the matches and the one-sided files, and
 * copies them into a destination. rmToolFileDate copies file times from a mirrored second tree
 * onto the first.
 */
using System;
using System.Collections.Generic;
using System.IO;

class rmToolAssetCount
{
    String m_srcDir;
    /// <summary>
    /// Joined to "FileList.txt" by plain concatenation, so it needs a trailing separator or the
    /// report lands beside the folder instead of inside it.
    /// </summary>
    String m_dstDir;

    /// <summary>
    /// Every walked file; after TagUnused, the entries found in the log carry a "**" prefix.
    /// </summary>
    List<String> m_allFiles;
    List<String> m_buildFiles;
    /// <summary>
    /// One delete command per walked file that has no match in m_buildFiles.
    /// </summary>
    List<String> m_unusedFiles;
    public rmToolAssetCount(String srcDir,String dstDir)
    {
        m_srcDir = srcDir;
        m_dstDir = dstDir;
    }

    void ProcessFile(String pathName)
    {

    }
    void ProcessDir(String dirPath)
    {
        // This is a case-sensitive substring test on the whole path, so any folder whose path
        // contains "Work" (such as "Workshop" or "OldWork") is skipped along with everything under
        // it.
        if (dirPath.Contains("Work"))
        {
            return;
        }

        String [] fileEntries = Directory.GetFiles(dirPath); 
        String [] subdirectoryEntries = Directory.GetDirectories(dirPath);

        foreach (String f in fileEntries)
        {
            // Example: "C:\Proj\Assets\Tex\a.png" becomes "C:/Proj/Assets/Tex/a.png" and is stored
            // as "Assets/Tex/a.png".
            String n = f.Replace('\\', '/');
            int offset = n.IndexOf("Assets/");
            if (-1 != offset)
            {
                // Cutting from "Assets/" makes entries comparable with the log paths, which
                // GetUsedList trims the same way. Files outside any Assets folder keep their full
                // path and so can never match.
                m_allFiles.Add(n.Substring(offset));
            }
            else
            {
                m_allFiles.Add(n);
            }
        }

        foreach (String subdirectory in subdirectoryEntries)
        {
            ProcessDir(subdirectory);
        }
    }
    public void TagUnused()
    {
        // Every file is compared with every log entry using exact, case-sensitive Equals. A hit
        // rewrites the entry in place, so after this m_allFiles no longer holds plain paths.
        for (int i = 0; i<m_allFiles.Count;i++)
        {
            String tag=null;
            foreach (String used in m_buildFiles)
            {
                if (used.Equals(m_allFiles[i]))
                {
                    tag="**";
                    break;
                }
            }
            if (tag != null)
            {
                m_allFiles[i] = tag + m_allFiles[i];
            }
            else
            {
                // The path is relative to the folder holding Assets, so the commands only apply
                // when run from there.
                m_unusedFiles.Add("del " + m_allFiles[i] + " /Y");
            }
        }
    }
    public void Process()
    {
        // The lists are recreated on each run so repeated calls don't accumulate, and m_buildFiles
        // is recreated inside GetUsedList. TagUnused needs both lists filled first, and WriteList
        // needs the tagging done.
        m_allFiles = new List<string>();
        m_unusedFiles = new List<string>();
        ProcessDir(m_srcDir);
        GetUsedList();
        TagUnused();
        WriteList();
    }

    void WriteList()
    {
        using (StreamWriter sw = new StreamWriter(m_dstDir + "FileList.txt"))
        {
            if (sw != null)
            {
                // The report has three sections (all files, log entries, delete commands), each
                // headed by its count and separated by blank lines.
                sw.WriteLine("Count " + m_allFiles.Count);
                foreach (String f in m_allFiles)
                {
                    sw.WriteLine(f);
                }
                sw.WriteLine("\n\n\n\nUsed Count " + m_buildFiles.Count);
                foreach (String f in m_buildFiles)
                {
                    sw.WriteLine(f);
                }
                sw.WriteLine("\n\n\n\nDel Count " + m_unusedFiles.Count);
                foreach (String f in m_unusedFiles)
                {
                    sw.WriteLine(f);
                }
            }
        }
    }
    void GetUsedList()
    {
        //see http://forum.unity3d.com/threads/99950-Asset-dependency-finder-need-this
        String editorLogPath = "W:\\Editor.log";
        m_buildFiles = new List<string>();
        // True only inside a "Used Assets" block. The first line without "Assets/" ends the block,
        // and any later block in the same log is appended as well.
        bool doIt=false;
        using (StreamReader sw = new StreamReader(editorLogPath))
        {
            if (sw!=null)
            {
                String line = null;
                // Peek returns -1 at the end of the stream, which ends the loop.
                while (sw.Peek() > 0)
                {
                    line = sw.ReadLine().Trim();
                    if (doIt)
                    {
                        if (line.Contains("Assets/"))
                        {
                            // Anything before the first "Assets/" on the line is dropped, leaving
                            // the same form that ProcessDir stores.
                            int offset = line.IndexOf("Assets/");
                            line = line.Substring(offset);
                            m_buildFiles.Add(line);
                        }
                        else
                        {
                            doIt = false;
                        }
                    }
                    else if (line.StartsWith("Used Assets"))
                    {
                        doIt = true;
                    }
                }
            }
        }

    }
}

class rmToolFillCompare
{
    String m_dirOne;
    String m_dirTwo;
    String m_dstDir;

    List<String> m_okFiles;
    List<String> m_inANotBFiles;
    List<String> m_inBNotAFiles;

    public rmToolFillCompare(String dirOne, String dirTwo, String dstDir)
    {
        m_dirOne = dirOne;
        m_dirTwo = dirTwo;
        m_dstDir = dstDir;
    }

    void ProcessFile(String pathName)
    {

    }

    void ProcessDirs(String dirPathOne, String dirPathTwo)
    {
        // Only the files directly in each folder are compared; subfolders are not visited.
        String[] fileEntriesOne = Directory.GetFiles(dirPathOne);
        String[] fileEntriesTwo = Directory.GetFiles(dirPathTwo);
        for (int one = 0; one < fileEntriesOne.Length; one++)
        {
            for (int two=0;two<fileEntriesTwo.Length; two++)
            {
                // The null test skips second-folder entries already paired, so each file pairs at
                // most once. Names are compared lowercase and without their folder, so "A.PNG"
                // matches "a.png".
                if (fileEntriesTwo[two]!=null && Path.GetFileName(fileEntriesOne[one]).ToLower().Equals(Path.GetFileName(fileEntriesTwo[two]).ToLower()))
                {
                    // The path recorded is the one from the second folder, so matched files are
                    // later copied from there.
                    m_okFiles.Add(fileEntriesTwo[two]);
                    fileEntriesOne[one]=null;
                    fileEntriesTwo[two]=null;
                    break;
                }
            }
        }

        for (int one = 0; one < fileEntriesOne.Length; one++)
        {
            if (fileEntriesOne[one]!=null)
            {
                m_inANotBFiles.Add(fileEntriesOne[one]);
            }
        }

        for (int two = 0; two < fileEntriesTwo.Length; two++)
        {
            if (fileEntriesTwo[two]!=null)
            {
                m_inBNotAFiles.Add(fileEntriesTwo[two]);
            }
        }
    }

    public void Process()
    {
        m_okFiles = new List<string>();
        m_inANotBFiles = new List<string>();
        m_inBNotAFiles = new List<string>();
        ProcessDirs(m_dirOne, m_dirTwo);
        WriteList();
        // The report is written before copying, and both go into m_dstDir.
        MoveMasterFilesToDest();
    }

    void MoveMasterFilesToDest()
    {
        foreach (String f in m_okFiles)
        {
            CopyFileToDest(f);
        }
        foreach (String f in m_inANotBFiles)
        {
            CopyFileToDest(f);
        }
    }

    void CopyFileToDest(String pathName)
    {
        String nameOnly = Path.GetFileName(pathName);
        // The overwrite flag replaces any file of the same name already in the destination.
        File.Copy(pathName, m_dstDir + nameOnly,true);
    }

    void WriteList()
    {
        using (StreamWriter sw = new StreamWriter(m_dstDir + "FileList.txt"))
        {
            if (sw != null)
            {
                sw.WriteLine("Count " + m_okFiles.Count);
                foreach (String f in m_okFiles)
                {
                    sw.WriteLine(f);
                }
                sw.WriteLine("\n\n\n\nMissing from B files " + m_inANotBFiles.Count);
                foreach (String f in m_inANotBFiles)
                {
                    sw.WriteLine(f);
                }
                sw.WriteLine("\n\n\n\nMissing from A " + m_inBNotAFiles.Count);
                foreach (String f in m_inBNotAFiles)
                {
                    sw.WriteLine(f);
                }
            }
        }
    }

}
class rmToolFileDate
{
    String m_dirOne;
    String m_dirTwo;

    List<String> m_okFiles;

    public rmToolFileDate(String dirOne, String dirTwo)
    {
        m_dirOne = dirOne;
        m_dirTwo = dirTwo;
    }

    void ProcessFile(String pathName)
    {

    }
    void ProcessDir(String dirPath)
    {
        String[] fileEntriesOne = Directory.GetFiles(dirPath);
        String[] subdirectoryEntries = Directory.GetDirectories(dirPath);
        foreach (String fl in fileEntriesOne)
        {
            // Replace swaps every occurrence of m_dirOne in the path. With m_dirOne "X:\One" and
            // m_dirTwo "X:\Two", "X:\One\f.txt" maps to "X:\Two\f.txt". This works because
            // GetFiles returns paths that begin with the folder exactly as it was passed in.
            String otherFile = fl.Replace(m_dirOne, m_dirTwo);
            if (File.Exists(otherFile))
            {
                // Only files with a counterpart are touched, and only their times change, never
                // their content.
                DateTime cTime = File.GetCreationTime(otherFile);
                File.SetCreationTime(fl, cTime);
                DateTime wTime = File.GetLastWriteTime(otherFile);
                File.SetLastWriteTime(fl, wTime);
                DateTime aTime = File.GetLastAccessTime(otherFile);
                File.SetLastAccessTime(fl, aTime);
            }
        }
        foreach (String subDir in subdirectoryEntries)
        {
            ProcessDir(subDir);
        }
    }
    public void Process()
    {
        m_okFiles = new List<string>();
        ProcessDir(m_dirOne);
    }
}

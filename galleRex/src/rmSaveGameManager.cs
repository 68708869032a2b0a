/*
 * Saves and loads game state as one byte blob: a version number, then the data handler's fields,
 * then each registered rmObj's fields in registration order. Startup must run first, because it
 * creates the object list, the fixed 4096-byte buffer and a default handler. DoSave serialises
 * into that buffer, encodes it with rmUtil.Mime64Encode, keeps the string and posts it through
 * rmCommManager. DoLoad decodes such a string and reads it back into the same handler and objects,
 * which works only if they are registered in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

class rmSaveGameManager : rmSingleton<rmSaveGameManager>
{
    private const int rmSAVEGAME_MAX_BUFFER = 4096;

    /// <summary>
    /// Written first in every save; LoadGameData does not load data whose first int differs from
    /// this value.
    /// </summary>
    public const int rmSAVEGAME_VERSION = 4;

    private List<rmObj> m_saveList;

    private byte[] m_saveBuffer;

    private rmSaveGameDataHandlerBase m_dataHandler = null;
    private string m_strSaveMimeData = null;

    public void SetDataHandler(rmSaveGameDataHandlerBase handler)
    {
        m_dataHandler = handler;
    }

    public void SetSaveMimeData(string strSaveMimeData)
    {
        m_strSaveMimeData = strSaveMimeData;
    }

    public string GetSaveMimeData()
    {
        return (m_strSaveMimeData);
    }

    public void Register(rmObj obj)
    {
        // Duplicates are ignored, so an object is serialised at most once per save, and the list
        // order is the save and load order.
        if (-1 == m_saveList.IndexOf(obj))
        {
            m_saveList.Add(obj);
        }
    }

    public void UnRegister(rmObj obj)
    {
        if (-1 != m_saveList.IndexOf(obj))
        {
            m_saveList.Remove(obj);
        }
    }

    internal rmCommReqPost DoSave(string memberId)
    {
        rmCommReqPost req = null;
        byte[] saveData = SaveGameData();


        if (saveData.Length > 0)
        {
            // The encoded string is kept, so GetSaveMimeData returns it until another save or
            // SetSaveMimeData replaces it.
            m_strSaveMimeData = rmUtil.Mime64Encode(saveData);

            req = rmCommManager.Get().AbcPostSaveGameData(memberId, m_strSaveMimeData);
        }
        return (req);
    }

    internal void TestSaveLoad()
    {
        // Round-trips a save through encode and decode and then loads the result, writing the
        // saved values back into the handler and the registered objects.
        byte[] saveData = SaveGameData();

        if (saveData.Length > 0)
        {
            int iCheckSumBefore = GetCheckSum(saveData, saveData.Length);

            string str = rmUtil.Mime64Encode(saveData);

            byte[] loadData = rmUtil.Mime64Decode(str);

            int iCheckSumAfter = GetCheckSum(loadData, loadData.Length);

            for (int i = 0; i < loadData.Length; ++i)
            {
                if (loadData[i] != saveData[i])
                { }
            }

            LoadGameData(loadData);
        }
    }

    internal bool DoLoad(string strMime)
    {
        bool bRes = false;
        if (!String.IsNullOrEmpty(strMime))
        {
            byte[] sData = rmUtil.Mime64Decode(strMime);
            // The decoded array is only read; the save buffer keeps its full length for later saves.
            bRes = LoadGameData(sData);
        }
        return (bRes);
    }

    //////////////////////////////

    private int GetCheckSum(byte[] buff, int len)
    {
        int iSum = 0;
        for (int index = 0; index < len; ++index)
        {
            iSum += buff[index];
        }
        // Sum of all bytes modulo 256: bytes 200 and 100 give 300 % 256 = 44.
        iSum = iSum % (256);

        return (iSum);
    }

    private byte[] SaveGameData()
    {
        byte[] result = null;

        if (m_saveBuffer != null)
        {
            //
            // Make sure the buffer is clear.
            //
            for (int i = 0; i < m_saveBuffer.Length; ++i)
            {
                // Zeroing first means bytes past the written data are 0 instead of being left over
                // from an earlier, longer save.
                m_saveBuffer[i] = 0;
            }

            // The stream wraps the fixed buffer and cannot grow, so a save larger than 4096 bytes
            // throws instead of being written.
            MemoryStream ms = new MemoryStream(m_saveBuffer);
            using (BinaryWriter saveWriter = new BinaryWriter(ms))
            {
                saveWriter.Write(rmSAVEGAME_VERSION);

                if (m_dataHandler != null)
                {
                    m_dataHandler.Serialise(saveWriter);
                }

                foreach (rmObj obj in m_saveList)
                {
                    obj.Serialise(saveWriter);
                }
                
                long saveEnd = ms.Position;
            }
            // Returns the whole shared buffer, not only the written part and not a copy, so its
            // contents change on the next save.
            result = m_saveBuffer;
        }

        return (result);
    }

    private bool LoadGameData(byte[] bb)
    {
        bool bRes = false;

        if (bb != null)
        {
            using (MemoryStream ms = new MemoryStream(bb))
            {
                using (BinaryReader saveReader = new BinaryReader(ms))
                {
                    int vers = saveReader.ReadInt32();
                    // A different version returns false and leaves the handler and objects
                    // untouched.
                    if (vers == rmSAVEGAME_VERSION)
                    {
                        // Reads must mirror the writes in SaveGameData: version first, then the
                        // handler's data, then each registered object's in list order.
                        if (m_dataHandler != null)
                        {
                            m_dataHandler.Serialise(saveReader);
                        }

                        foreach (rmObj obj in m_saveList)
                        {
                            obj.Serialise(saveReader);
                        }
                        bRes = true;
                    }
                }
            }
        }

        return (bRes);
    }

    internal rmCommReqGet GetSaveGameData(string strMemberId)
    {
        return rmCommManager.Get().AbcGetSaveGameData(strMemberId);
    }

    internal rmCommReqGet CheckForSaveGameData(string name, string pwd)
    {
        return rmCommManager.Get().AbcGetCheckSaveGame(name, pwd);
    }


    public void Update()
    {
    }

    public override void Startup()
    {
        base.Startup();

        // Each Startup replaces the list and the buffer, dropping any earlier registrations.
        m_saveList = new List<rmObj>();

        m_saveBuffer = new byte[rmSAVEGAME_MAX_BUFFER];

        m_dataHandler = new rmSaveGameDataHandlerBase();
    }

    public override void Shutdown()
    {
        base.Shutdown();

        // Force remove all from the list. Stop memory leaks.

        m_saveList = null;
    }
}

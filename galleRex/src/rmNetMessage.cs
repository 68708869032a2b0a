/*
 * Base class for network messages. Each instance takes the next number from a shared static
 * counter as its id, and subclasses override the type, Serialise and Execute hooks. LoadData
 * records the sender's address and lets the subclass read its fields from a received byte array.
 */
using System.IO;

public class rmNetMessage
{
	private int m_id;

	protected	string m_fromIp;

	//-----------------
	public rmNetMessage() { m_id = ++s_masterMessageId; }
	//-----------------
	public virtual ushort GetMessageType() { return 65535; }
	public virtual bool Supercedes(rmNetMessage oldMsg) { return false; }

	//-----------------
	public void DeleteMe() { m_deleteMe = true; }
	public bool IsDeleteMe() { return m_deleteMe; }
	public int GetId() { return m_id; }
	//-----------------
	public virtual void Serialise(BinaryWriter bw) {}
	public virtual void Serialise(BinaryReader bw) {}
	public virtual void Execute() {}

	//-----------------
	public bool LoadData(byte[] pData, string fromIp)
	{
		bool retVal = false;
		m_fromIp = fromIp;
		if (pData != null)
		{
			// An exception thrown while the subclass reads, such as running past the end of the
			// data, is swallowed and the result stays false.
			try
			{
				using (MemoryStream mStream = new MemoryStream(pData))
				{
					if (null != mStream)
					{
						using (BinaryReader reader = new BinaryReader(mStream))
						{
							if (null != reader)
							{
								Serialise(reader);
								retVal = true;
							}
						}
					}
				}
			}
			catch (System.Exception)
			{
			}
		}
		return retVal;
	}

	// the next id is assigned to the message
	private static int s_masterMessageId=0;	// incremental, one per message
	private bool m_deleteMe;
}

/*
 * Keeps its own copy of packet bytes and the sender's address.
 */
using System;

public class rmNetPacket
{
	private byte[] m_buff;
	private string m_fromAddress;

	public rmNetPacket(byte[] pData)
	{
		if(pData != null)
		{
			SetData(pData, pData.Length, null);
		}
	}

	public void SetFromAddress(string address)
	{
		m_fromAddress = address;
	}

	public string GetFromAddress()
	{
		return m_fromAddress;
	}
	
	public void SetData(byte[] pData, int size, string from)
	{
		SetFromAddress(from);
		// Copies the first size bytes into a new buffer; null data or a size of zero or less keeps
		// the old buffer, though the address is still replaced.
		if(pData != null && size > 0)
		{
			m_buff = new byte[size];
			for(int i=0;i<size;i++)
			{
				m_buff[i] = pData[i];
			}
		}
	}

	public byte[] GetBuffer()
	{
		return m_buff;
	}

	public string GetBufferAsHexString()
	{
		return rmUtil.GetByteBufferAsHexString(m_buff);
	}


}

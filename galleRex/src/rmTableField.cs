/*
 * Describes one field of a binary table: its name, id, type, byte size and offset within a record.
 */
using UnityEngine;

using System.IO;

public class rmTableField
{

	// ---------------------------------------------
	public enum FieldType
	{
		None = 0x0000,
		Alpha = 0x0001,
		Numeric = 0x0002,
		AlphaNumeric = 0x0004,
		Date = 0x0008
	}

	private string m_name;
	private int m_offset;
	private int m_size;
	private int m_id;

	private FieldType m_type;


	// The last argument is not used: the table sets the offset (SetOffset) when it lays out its fields.
	public rmTableField(string name, int id, FieldType type, int size, bool reserved)
	{
		m_name = name;
		m_id = id;
		m_type = type;
		m_size = size;
	}

	/// <summary>
	/// Writes the fields in the order name, id, type, size, offset. The reader below must use the
	/// same order, so the two methods must change together.
	/// </summary>
	public void Serialise(BinaryWriter ser)
	{
		ser.Write(m_name);
		ser.Write(m_id);
		ser.Write((int)m_type);
		ser.Write(m_size);
		ser.Write(m_offset);
	}

	/// <summary>
	/// Restores every field, including the offset, so a loaded field needs no SetOffset call.
	/// </summary>
	public void Serialise(BinaryReader ser)
	{
		m_name = ser.ReadString();
		m_id = ser.ReadInt32();
		m_type = (FieldType)ser.ReadInt32();
		m_size = ser.ReadInt32();
		m_offset = ser.ReadInt32();
	}


	// --------------------------------
	// set
	public void SetOffset(int offset){ m_offset = offset; }
	public void SetId(int id){ m_id = id; }
	public void SetName(string name){ m_name = name; }

	// --------------------------------
	// get
	public string GetName(){ return m_name; }
	public int GetOffset(){ return m_offset; }
	public int GetSize(){ return m_size; }
	public FieldType GetFieldType(){ return m_type; }

};

using UnityEngine;

using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// A flat-file table of fixed-width records. Fields are laid out one after another in the order
/// given; the file holds the fields, then the records. One record is current at a time.
/// </summary>
public class rmTable
{
	public enum SeekOpt
	{
		Start,
		End
	}

	public static string DataFolder = "Data";

	private rmTableField[] m_fields = new rmTableField[0];
	private List<rmTableRecord> m_records = new List<rmTableRecord>();
	private int m_recSize;
	private int m_current;

	public bool Load(string file)
	{
		string path = Path.Combine(DataFolder, file);
		if (!File.Exists(path))
			return false;

		m_records.Clear();
		using (BinaryReader ser = new BinaryReader(File.OpenRead(path)))
		{
			rmTableField[] fields = new rmTableField[ser.ReadInt32()];
			for (int i = 0; i < fields.Length; i++)
			{
				fields[i] = new rmTableField(null, 0, rmTableField.FieldType.None, 0, false);
				fields[i].Serialise(ser);
			}
			SetFields(fields);

			int count = ser.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				rmTableRecord rec = new rmTableRecord(0, new byte[0]);
				rec.Serialise(ser);
				m_records.Add(rec);
			}
		}
		m_current = 0;
		return true;
	}

	public void Save(string file)
	{
		Directory.CreateDirectory(DataFolder);
		using (BinaryWriter ser = new BinaryWriter(File.Create(Path.Combine(DataFolder, file))))
		{
			ser.Write(m_fields.Length);
			foreach (rmTableField field in m_fields)
				field.Serialise(ser);

			ser.Write(m_records.Count);
			foreach (rmTableRecord rec in m_records)
				rec.Serialise(ser);
		}
	}

	public void Create(string file, rmTableField[] fields)
	{
		SetFields(fields);
		m_records.Clear();
		m_current = 0;
		Save(file);
	}

	/// <summary>
	/// The first line names the columns; each later non-empty line is one record. Every field is
	/// text, as wide as its longest value.
	/// </summary>
	public bool LoadCSV(string name)
	{
		TextAsset asset = Resources.Load(name) as TextAsset;
		if (asset == null)
			return false;

		List<string[]> rows = new List<string[]>();
		using (StreamReader reader = new StreamReader(new MemoryStream(asset.bytes)))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (line.Trim().Length == 0)
					continue;
				string[] row = line.Split(',');
				for (int i = 0; i < row.Length; i++)
					row[i] = row[i].Trim();
				rows.Add(row);
			}
		}
		if (rows.Count == 0)
			return false;

		string[] names = rows[0];
		rmTableField[] fields = new rmTableField[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			int width = 0;
			for (int r = 1; r < rows.Count; r++)
				if (i < rows[r].Length)
					width = Math.Max(width, rows[r][i].Length);
			fields[i] = new rmTableField(names[i], i + 1, rmTableField.FieldType.AlphaNumeric, width, false);
		}
		SetFields(fields);

		m_records.Clear();
		for (int r = 1; r < rows.Count; r++)
		{
			CreateRecord();
			for (int i = 0; i < names.Length && i < rows[r].Length; i++)
				Set(names[i], rows[r][i]);
		}
		m_current = 0;
		return true;
	}

	public void PrintIt(string strTitle)
	{
		foreach (rmTableRecord rec in m_records)
			Debug.Log(strTitle + rec.GetAsString());
	}

	/// <summary>
	/// Appends a space-filled record and makes it current.
	/// </summary>
	public void CreateRecord()
	{
		byte[] data = new byte[m_recSize];
		for (int i = 0; i < m_recSize; i++)
			data[i] = (byte)' ';
		m_records.Add(new rmTableRecord(m_recSize, data));
		m_current = m_records.Count - 1;
	}

	/// <summary>
	/// A null value is written as an empty field.
	/// </summary>
	public void Set(string field, string value)
	{
		rmTableField fld = GetField(field);
		m_records[m_current].SetData(fld.GetOffset(), fld.GetSize(), value ?? "");
	}

	/// <summary>
	/// Makes the first matching record current; returns null and leaves the current record as it
	/// was when none matches.
	/// </summary>
	public rmTableRecord FindRecord(string field, string value)
	{
		rmTableField fld = GetField(field);
		for (int i = 0; i < m_records.Count; i++)
		{
			if (m_records[i].CompareData(fld.GetOffset(), fld.GetSize(), value))
			{
				m_current = i;
				return m_records[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The text of the field in the current record, without its space padding.
	/// </summary>
	public string GetString(string field)
	{
		rmTableField fld = GetField(field);
		byte[] data = m_records[m_current].GetData(fld.GetOffset(), fld.GetSize());
		return System.Text.Encoding.ASCII.GetString(data).TrimEnd(' ');
	}

	/// <summary>
	/// 0 when the field is empty or not a number.
	/// </summary>
	public int GetInt(string field)
	{
		int val;
		int.TryParse(GetString(field).Trim(), out val);
		return val;
	}

	public int GetRecordCount()
	{
		return m_records.Count;
	}

	/// <summary>
	/// Start counts from the first record, End back from the last (End, 0 is the last).
	/// </summary>
	public void Seek(SeekOpt opt, int n)
	{
		m_current = (opt == SeekOpt.Start) ? n : m_records.Count - 1 - n;
	}

	/// <summary>
	/// Returns false on the last record and stays there.
	/// </summary>
	public bool Next()
	{
		if (m_current + 1 >= m_records.Count)
			return false;
		m_current++;
		return true;
	}

	private void SetFields(rmTableField[] fields)
	{
		m_fields = fields;
		m_recSize = 0;
		foreach (rmTableField field in fields)
		{
			field.SetOffset(m_recSize);
			m_recSize += field.GetSize();
		}
	}

	private rmTableField GetField(string name)
	{
		foreach (rmTableField field in m_fields)
		{
			if (field.GetName() == name)
				return field;
		}
		return null;
	}
}

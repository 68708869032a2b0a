using UnityEngine;
using System.IO;
using System;
using System.Text;

// ----------------------------
//
//----------------------------
public class rmTableRecord {
  public enum RecCommands {
    None        =  0,
    Update      =  1, // add or update
    Delete      =  2, // debue mark for delete
  }

  // ----------------------------
  // Ctor
  // ----------------------------
  public rmTableRecord(int size, byte[] data) {
    m_data = new byte[size];
    Write(data, 0, data.Length);
    m_size = size;
    m_command = RecCommands.None;
  }

  public void Serialise(BinaryWriter ser) {
    // Writes the length prefix first. The reader below expects the length, then exactly that many
    // bytes.
    ser.Write(m_size);
    ser.Write(m_data);
  }

  public void Serialise(BinaryReader ser) {
     m_size = ser.ReadInt32();
    m_data = new byte[m_size];
    Write( ser.ReadBytes(m_size), 0, m_size);
  }

  // ------------------------------
  // Set a string field in the record
  // @param table the table handle
  // @param packId identifies th epack that will be used
  // @param data the character data to pack
  //-------------------------------
  public bool SetData( int offset,  int len, String fldData) {

    // Non-ASCII characters become '?' under the ASCII encoding.
    return( SetData( offset, len, System.Text.Encoding.ASCII.GetBytes(fldData) ) );
  }

  public bool SetData( int recOffset, int dataSize, byte[] srcData ) {

   // A field that would run past the record end is rejected and leaves the record unchanged. With
   // a 10-byte record, offset 8 and length 4 fail.
   if ( (recOffset + dataSize ) <= m_size ) {
      int src_size = srcData.Length;

      // make sure we will not write past the end of field
      if ( src_size > dataSize ) {
        // Longer input is cut to the field length, so the next field is never overwritten.
        src_size = dataSize;
      }

      // pack the data
      Write(srcData, recOffset, src_size);

      // space pad remainder of data
      if ( src_size < dataSize ) {
        // Fills the rest of the field with spaces. Writing "AB" into a 5-byte field gives "AB   ".
        int pos = recOffset + src_size;
        for (int i=0; i < (dataSize - src_size); i++ ) {
          m_data[pos++] = FLD_PADDING;
        }
      }

      return true;
    }
    return false;
  }

  /// <summary>
  /// No bounds check; the caller must keep recOffset + dataSize within the record.
  /// </summary>
  public byte[] GetData( int recOffset, int dataSize ) {
    byte[] val = new byte[ dataSize ];

    for( int i = 0; i < dataSize; i++ ) {
      val[i] = m_data[ recOffset + i ];
    }

    return val;
  }

  public byte[] GetDataByteArray() {
    // Returns the live buffer, so changes made through it alter the record.
    return m_data;
  }
  // ------------------------------
  // Get the iseize o the data buffer
  //-------------------------------
  public int GetSize() {
    return m_size;
  }

  // ------------------------------
  // Set the record command
  //-------------------------------
  public void SetCommand(RecCommands command) {
    m_command = command;
  }

  // ------------------------------
  // Get the record command
  //-------------------------------
  public RecCommands GetCommand() {
    return m_command;
  }

  // ---------------------------------------------------
  // Compare field content with a sting
  // @param fieldName the fiels name
  // @param matchData the character string to match
  // @return true if string match to end of record
  // ---------------------------------------------------
  public bool CompareData( int fldOffset, int fldLen, String matchData ) {

    return CompareData( fldOffset, fldLen, System.Text.Encoding.ASCII.GetBytes(matchData) );
  }

  bool CompareData( int fldOffset, int fldLen, byte[] srcData ) {

    if ( (fldOffset + fldLen) <= m_size ) {

      byte[]  fldData = new byte[ fldLen ];

      for( int i = 0; i < fldLen; i++ ) {
        fldData[i] = m_data[ fldOffset + i ];
      }

      // A match needs the field to equal the source and the rest of the field to be spaces. "AB"
      // matches "AB   " but not "ABC  ".
      return ByteCompare(srcData, fldData, fldLen);
    }
    return false;
  }



// ---------------------------------------------------
// Compare two string chars
// @param fieldName the fiels name
// @param matchData the character string to match
// @return true if string match to end of record
// ---------------------------------------------------
  bool ByteCompare(byte[] src, byte[] fldData, int fldLen) {

    int  len = src.Length;

    // Source bytes past fldLen are never compared, so a longer source can still match on its
    // prefix.
    for( int i = 0; i < fldLen; i++ ) {
      if (( i < len ) ) {
        if (src[i] != fldData[i] ) {
          return false;
        }
      }
      else if ( fldData[i] != FLD_PADDING )
        return false;
    }

    return true;
  }

  public string GetAsString() {
    return( System.Text.Encoding.ASCII.GetString( GetDataByteArray() ) );
  }

  public bool IsDelete() {
    if ( m_command != RecCommands.Delete ){
      return false;
    }
    return( true );
  }

  public void Delete() {

    SetCommand( RecCommands.Delete );
  }

  // ---------------------------------------------------
  // pack data into the record
  // @param src the source data
  // @param offset the offset into the buffer
  // @param len the length od the data
  // @return the number of bytes written
  // ---------------------------------------------------
  int Write(byte[] src, int offset, int len) {

    int   pos = offset;

    for( int i=0; i < len; i++ ) {
      m_data[ pos ] = src[i];
      pos ++;
    }
    // Returns the position after the last byte written, not the count of bytes.
    return pos;
  }




  /// <summary>
  /// 32 is the ASCII space used for padding.
  /// </summary>
  const  byte   FLD_PADDING = 32;
  RecCommands   m_command;
  int           m_size;
  byte[]        m_data;
}

/*
 * Collects bytes in a growable MemoryStream and returns them as a ByteString, an array or decoded
 * text. Each result is a fresh copy from ToArray, so later writes do not change it.
 */
using System;
using System.IO;
using System.Text;

namespace EASendMail
{
	sealed internal class ByteWriter
	{
		private MemoryStream stream;
		
		public ByteWriter()
			{
			this.stream = new MemoryStream();
			}
			
		public ByteWriter( int capacity )
			{
			this.stream = new MemoryStream(capacity);
			}

		public void Write( ByteString value )
			{
			this.Write( value.Bytes, 0, value.Length );
			}
			
		public void Write( byte[] buffer, int offset, int count )
			{
			this.stream.Write(buffer, offset, count);
			}
			
		public void Write( byte[] buffer )
			{
			this.stream.Write(buffer, 0, buffer.Length);
			}
			

		public void WriteByte( byte value )
			{
			this.stream.WriteByte(value);
			}
			
			
		public int	Length
			{
			get
				{
				return (int)stream.Length;	
				}
			}

    public ByteString ToByteString() 
    	{
        return new ByteString(this.stream.ToArray());
      }
		
    public String DecodeString( Encoding enc )
      {
        byte[] buf = stream.ToArray();
      	return enc.GetString(buf, 0, buf.Length);
      	}
      	
      public byte[] ToArray()
    	{
      	return this.stream.ToArray();
      	}
			
		/// <summary>
		/// Rewinds and truncates to zero, so the next write starts at the beginning and no old
		/// bytes remain.
		/// </summary>
		public void Reset()
			{
			this.stream.Seek(0,System.IO.SeekOrigin.Begin);
			this.stream.SetLength(0);
			}
	}
	
}

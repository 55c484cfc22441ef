/*
 * Walks a ByteString like a pointer: a buffer plus a position that ++, -- and + move, while the
 * indexer, CurrentByte and GetRange read relative to that position. Clone and + give cursors that
 * share the buffer. Comparing or subtracting cursors requires that shared buffer and throws
 * AccessViolationException otherwise. The true and false operators let a cursor serve as a
 * condition that holds while the position is inside the buffer.
 */
using System;

namespace EASendMail
{
	sealed internal class ByteStringCursor
	{
		private ByteString buffer;
		
		private int position;
		
		public ByteStringCursor()
			{
			this.buffer = new ByteString();
			this.position = 0;
			}
		public ByteStringCursor( ByteString value )
			{
			// A null value becomes an empty buffer, so later members can read Length without null
			// checks.
			this.buffer = value == null ? new ByteString() : value;
			this.position = 0;
			}

		public byte[] BufferBytes
			{
			get 
				{
				return this.buffer.Bytes;
				}
			}

		public static implicit operator ByteStringCursor ( ByteString value ) 
			 {
			 return new ByteStringCursor(value);
			 }
			 
		/// <summary>
		/// Makes while (cursor) hold only while 0 &lt;= position &lt; Length.
		/// </summary>
		public static bool operator  true ( ByteStringCursor ptr )
			{
			if ( ptr.buffer == null ) {
				return false;
				}
				
			if ( ptr.position < 0 ) {
				return false;
				}
				
			return ( ptr.position < ptr.buffer.Length );
			}
			
		public static bool operator  false ( ByteStringCursor ptr )
			{
			
			if ( ptr.buffer == null ) {
				return true;
				}
				
			if ( ptr.position < 0 ) {
				return true;
				}
				
			return ( ptr.position >= ptr.buffer.Length );
			}
			
     /// <summary>
     /// No range check: cursor[0] is the current byte and cursor[-1] the one before. Out-of-range
     /// reads throw from the array.
     /// </summary>
     public byte this[int index]
			{
			  get { return buffer[position+index]; }
			  set { buffer[position+index] = value; }
			}
			
		/// <summary>
		/// Gives 0 past either end instead of throwing.
		/// </summary>
		public byte CurrentByte 
			{
			get 
				{
				if ( this.position < 0 ) {
					return 0;
					}
				if ( this.position >= this.buffer.Length ) {
					return 0;
					}
				return this.buffer[position];
				}
			}
			

		public byte CurrentLowerByte
			{
			
			get
				{
				if ( this.position < 0 || this.position >= this.buffer.Length ) {
					return 0;
					}
				
				byte value = this.buffer[this.position];
				if ( value >= 'A' && value <= 'Z' ) {
					value += 32;
					}
				return value;
				}
			
			
			}
			
		
		public static bool operator  > ( ByteStringCursor p1, ByteStringCursor p2 )
			{
			
			// ByteString does not override Equals, so this is a reference check: both cursors must
			// walk the same instance.
			if ( p1 == null || p2 == null || !p1.buffer.Equals(p2.buffer) ) {
				throw new AccessViolationException("Invalid AnsiStringPtr referenced!");
				}
			
			return ( p1.position > p2.position );
			}
			
		public  static bool operator  < ( ByteStringCursor p1, ByteStringCursor p2 )
			{
			if ( p1 == null || p2 == null || !p1.buffer.Equals(p2.buffer) ) {
				throw new AccessViolationException("Invalid AnsiStringPtr referenced!");
				}
			
			return ( p1.position < p2.position );
			}
			

		public static bool operator  >= ( ByteStringCursor p1, ByteStringCursor p2 )
			{
			if ( p1 == null || p2 == null || !p1.buffer.Equals(p2.buffer) ) {
				throw new AccessViolationException("Invalid AnsiStringPtr referenced!");
				}
			
			return ( p1.position >= p2.position );
			}
			
			
		public static bool operator  <= ( ByteStringCursor p1, ByteStringCursor p2 )
			{
			if ( p1 == null || p2 == null || !p1.buffer.Equals(p2.buffer) ) {
				throw new AccessViolationException("Invalid AnsiStringPtr referenced!");
				}
			
			return ( p1.position <= p2.position );
			}



			
		/// <summary>
		/// Moves this cursor in place and returns the same object. Other references to it move too,
		/// and even the value of a postfix x++ shows the new position.
		/// </summary>
		public static ByteStringCursor	operator  ++ ( ByteStringCursor ptr )
			{
			++ptr.position;
			return ptr;
			}

		
		public static ByteStringCursor	operator  -- ( ByteStringCursor ptr )
			{
			--ptr.position;
			return ptr;
			}
			
			
		/// <summary>
		/// Unlike ++, returns a moved clone and leaves the original where it was.
		/// </summary>
		public static ByteStringCursor	operator	+ ( ByteStringCursor ptr, int offset )
			{
			ByteStringCursor p = ptr.Clone();
			p.position += offset;
			return p;
			}	


		public static int	operator - ( ByteStringCursor p1, ByteStringCursor p2 )
			{
			if ( p1 == null || p2 == null || p1.buffer.Equals( p2.buffer ) == false ) {
				throw new AccessViolationException("Invalid AnsiStringPtr referenced!");
				}
			return ( p1.position - p2.position );
			}
			

		public ByteStringCursor Clone()
			{
			ByteStringCursor p = new ByteStringCursor();
			p.buffer = this.buffer;
			p.position = this.position;
			return p;
			}

		/// <summary>
		/// Goes negative once the position moves past the end.
		/// </summary>
		public int Remaining 
			{
			get 
				{
				return this.buffer.Length - this.position;
				}
			}
			
		public byte[]	GetRemainingBytes()
			{
			return this.buffer.CopyRange(position, this.Remaining);
			}
			
		public ByteString GetRemaining()
			{
			return this.buffer.Substring(this.position);
			}
			
			
		public ByteString GetRange( int count )
			{
			return this.buffer.Substring(this.position, count);
			}
	}
}

/*
 * Holds a byte sequence and gives it string-like operations: searching, comparing, splitting,
 * trimming, slicing and joining, with optional ASCII case folding in comparisons. Everything works
 * on the one backing array data. The byte-array constructor, ToByteArray and Bytes share that
 * array rather than copy it, while Substring, CopyRange and + build new arrays. Splitting and
 * trimming are built on Substring and Slice, and every search ends in a four-argument IndexOf that
 * relies on Compare and CompareByte. Text converts through UTF-8 by default, or through a
 * caller-given Encoding.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EASendMail
{
	sealed internal class ByteString
    {
		/// <summary>
		/// TrimCore tests for "not right" and "not left", so the both mode runs both scans.
		/// </summary>
		private const int TrimModeLeft = 0;
		private const int TrimModeRight = 1;
		private const int TrimModeBoth = 2;
    
		/// <summary>
		/// Never null: every constructor path, Clear and + leave at least an empty array, which
		/// Length and the indexer rely on.
		/// </summary>
		private System.Byte[] data = new System.Byte[0];
		
		public ByteString()
			{
			}
		

		/// <summary>
		/// A null text becomes an empty instance. When text is given, encoding is dereferenced by
		/// GetBytes, so it must not be null.
		/// </summary>
		public ByteString( String text, Encoding encoding ) : this(text==null?new byte[0]:encoding.GetBytes(text)) 
			{
			}
		
		/// <summary>
		/// Keeps the caller's array itself, not a copy, so later writes to that array show through
		/// this instance.
		/// </summary>
		public ByteString( byte[] bytes ) 
			{
			if ( bytes == null || bytes.Length == 0 ) {
				data = new byte[0];
				return;
				}
			data = bytes;
			}

		/// <summary>
		/// Copies count bytes from offset into a new array. With count 0 the field keeps its
		/// initial empty array.
		/// </summary>
		public ByteString( byte[] bytes, int offset, int count ) 
			{
			if ( bytes == null ) {
				data = new byte[0];
				}
			else {
				if ( count == 0 ) 
					{
					return;
					}
				data = new byte[count];
				Buffer.BlockCopy(bytes, offset, this.data, 0, count);
				}
			}

			
		public void Clear()
			{
			this.data = new byte[0];
			}
			

		/// <summary>
		/// Rewrites matches in place and returns this same instance, so anyone sharing the array
		/// sees the change.
		/// </summary>
		public ByteString Replace( byte oldValue, byte newValue )
			{
			byte[] bytes = this.data;
			
			for ( int i = 0; i < bytes.Length; ++i ) {
				byte current = bytes[i];
				if ( current != oldValue ) continue;
				
				bytes[i] = newValue;
				}
			return this;
			}
			
		public ByteString[] Split( byte separator, bool removeBlank )
			{
			return this.SplitCore(new byte[] {separator}, removeBlank);
			}
			
		public ByteString[] Split( byte[] separators, bool removeBlank )
			{
			return this.SplitCore(separators, removeBlank);
			}
			

		/// <summary>
		/// 34 is the ASCII double quote, used as both the opening and the closing quote.
		/// </summary>
		public ByteString[] SplitQuoted( byte separator, bool removeBlank ) 
			{
			return this.SplitQuotedCore(new byte[] {separator}, 34, 34, removeBlank);
			}
		
		public ByteString[] SplitQuoted( byte[] separators, bool removeBlank ) 
			{
			return this.SplitQuotedCore(separators, 34, 34, removeBlank);
			}
			
		static private bool ContainsByte( byte[] set, byte value )
			{
			for ( int i = 0; i < set.Length; ++i ) {
				byte current = set[i];
				if ( current == value ) {
					return true;
					}
				}
			return false;
			}

		/// <summary>
		/// Cuts at every byte found in separators and drops those bytes. For ',' on a,,b the result
		/// is a, empty, b, or just a and b when removeBlank is true; blank also covers
		/// whitespace-only parts. A trailing separator adds no empty last part, since the rest is
		/// taken only while start &lt; Length.
		/// </summary>
		private ByteString[] SplitCore( byte[] separators, bool removeBlank )
			{
			List<ByteString> parts = new List<ByteString>();
			int start = 0;
			int index = 0;
	      
			while ( index < this.Length ) {
				byte current = this[index];
				index++;
				if ( ContainsByte(separators, current) ) {
					// index has already passed the separator, hence the length index - start - 1.
					ByteString part = this.Substring(start, index - start - 1);
	    
					if ( !IsBlank(part) || removeBlank == false ) {
						parts.Add(part);
						}
	    
					start = index;
					}
				}
	
			if ( start < this.Length ) {
				ByteString rest = this.Substring(start);
				if ( !IsBlank(rest) || removeBlank == false ) {
					parts.Add(rest);
					}
				}
			
			return parts.ToArray();
			}
			

		/// <summary>
		/// Works like SplitCore, but separators between quotes stay in the part, as do the quote
		/// bytes. For ',' on a,"b,c",d the parts are a, "b,c" and d. An unclosed quote keeps every
		/// later separator inside the last part.
		/// </summary>
		private ByteString[] SplitQuotedCore( byte[] separators, byte openQuote, byte closeQuote, bool removeBlank )
			{
			List<ByteString> parts = new List<ByteString>();
			int start = 0;
			int index = 0;
			bool inQuote = false;
	  
			while ( index < this.Length ) {
				byte current = this[index];
				index++;
	    
				// Separators are tested before quotes, so a byte listed as both acts as a
				// separator outside quotes.
				if ( inQuote == false && ContainsByte(separators, current) ) {
					ByteString part = this.Substring(start, index - start - 1);
	      
					if ( !IsBlank(part) || removeBlank == false ) {
						parts.Add(part);
						}
	      
					start = index;
					}
				else if ( inQuote == false && current == openQuote ) {
					inQuote = true;
					}
				else if ( inQuote == true && current == closeQuote ) {
					inQuote = false;
					}
				}
	  
			if ( start < this.Length ) {
				ByteString rest = this.Substring(start);
				if ( !IsBlank(rest) || removeBlank==false ) {
					parts.Add(rest);
					}
				}
      
			return parts.ToArray();
			}
			
		/// <summary>
		/// Scans inward past IsWhiteSpace bytes and passes the surviving bounds to Slice. For
		/// all-whitespace input the bounds cross, for example start = Length and end = Length - 1,
		/// which gives count 0 and an empty result.
		/// </summary>
		private ByteString TrimCore( int mode ) 
			{
			int end = this.Length - 1;
			int start = 0;
			
			if ( mode != TrimModeRight ) {
				for ( start = 0; start < this.Length; start++) {
					if ( !IsWhiteSpace(this[start]) ) {
						break;
						}
					}
				}
			if ( mode != TrimModeLeft ) {
				for (end = this.Length - 1; end >= start; end--) {
					if ( !IsWhiteSpace(this[end]) ) {
						break;
						}
					}
				}
			return this.Slice(start, end);
			}

		/// <summary>
		/// A byte is trimmed when it equals any entry of trimBytes. An inner loop ending at i ==
		/// trimBytes.Length means no entry matched, which stops the scan.
		/// </summary>
		private ByteString TrimCore( byte[] trimBytes, int mode ) 
			{
			int end = this.Length - 1;
			int start = 0;
			
			if ( mode != TrimModeRight ) {
				for ( start = 0; start < this.Length; start++ ) {
					byte current = this[start];
					int i;
					for ( i = 0; i < trimBytes.Length; i++ ) {
						if ( trimBytes[i] == current ) {
							break;
							}
						}
					if ( i == trimBytes.Length ) {
						break;
						}
					}
				}
			
			if ( mode != TrimModeLeft ) {
				for (end = this.Length - 1; end >= start; end--) {
					byte current = this[end];
					int i;
					for ( i = 0; i < trimBytes.Length; i++ ) {
						if ( trimBytes[i] == current ) {
							break;
							}
						}
						
					if ( i != trimBytes.Length ) {
						continue;
						}
					break;
					}
				}
			return this.Slice(start, end);
			}

		/// <summary>
		/// Bounds are inclusive: count = end - start + 1. When count covers the whole length this
		/// instance itself is returned, so a trim that removes nothing yields the same object.
		/// </summary>
		private ByteString Slice( int start, int end ) 
			{
			int count = end - start + 1;
			if ( count == this.Length ) {
				return this;
				}
			if ( count == 0 ) {
				return new ByteString();
				}
			return this.Substring(start, count);
			}
			
		public ByteString TrimLeft()
			{
			return this.TrimCore(TrimModeLeft);
			}
		

		/// <summary>
		/// A null or empty trimBytes falls back to whitespace trimming, as in the other Trim
		/// overloads.
		/// </summary>
		public ByteString TrimLeft( ByteString trimBytes ) 
			{
			if ( trimBytes == null || trimBytes.Length == 0 ) {
				return this.TrimCore(TrimModeLeft);
				}
			return this.TrimCore(trimBytes.ToByteArray(), TrimModeLeft);
			}
			
		public ByteString TrimLeft( byte[] trimBytes ) 
			{
			if ( trimBytes == null || trimBytes.Length == 0 ) {
				return this.TrimCore(TrimModeLeft);
				}
			return this.TrimCore(trimBytes, TrimModeLeft);
			}
			

		public ByteString Trim()
			{
			return this.TrimCore(TrimModeBoth);
			}
		
		public ByteString Trim( ByteString trimBytes ) 
			{
			if ( trimBytes == null || trimBytes.Length == 0 ) {
				return this.TrimCore(TrimModeBoth);
				}
			return this.TrimCore(trimBytes.ToByteArray(), TrimModeBoth);
			}
			
		public ByteString Trim( byte[] trimBytes ) 
			{
			if ( trimBytes == null || trimBytes.Length == 0 ) {
				return this.TrimCore(TrimModeBoth);
				}
			return this.TrimCore(trimBytes, TrimModeBoth);
			}
			

		/// <summary>
		/// Strips one quote from each end only when both ends are quotes. The test does not depend
		/// on i; the loop only makes inputs shorter than 2 bytes return unchanged. A lone quote
		/// stays as it is, and two quotes become empty.
		/// </summary>
		public ByteString Unquote() 
			{
			int length = this.Length;
			for ( int i = 1; i < length; i++) {				
				if ( this[0] == '"' && this[this.Length-1]=='"' ) {
					return this.Slice(1, this.Length - 2);
					}
				}
			return this;
			}			
			
		public ByteString TrimRight()
			{
			return this.TrimCore(TrimModeRight);
			}
		public ByteString TrimRight( ByteString trimBytes ) 
			{
			if ( trimBytes == null || trimBytes.Length == 0 ) {
				return this.TrimCore(TrimModeRight);
				}
			return this.TrimCore(trimBytes.ToByteArray(), TrimModeRight);
			}
			
		public ByteString TrimRight( byte[] trimBytes ) 
			{
			if ( trimBytes == null || trimBytes.Length == 0 ) {
				return this.TrimCore(TrimModeRight);
				}
			return this.TrimCore(trimBytes, TrimModeRight);
			}

		static public bool IsNullOrEmpty( ByteString value )
			{
			
			return ( value == null || value.Length == 0 );
			}
			
		/// <summary>
		/// True only for exactly LF (10) or CR LF (13, 10). A lone CR or a longer value does not
		/// count.
		/// </summary>
		static public bool IsNewLine( ByteString value )
			{
			if ( value == null ) {
				return false;
				}
			

      if ( value.Length == 1 && value[0]==10 ) return true;
      if ( value.Length == 2 && value[0]==13 && value[1]==10 ) return true;
			
			return false;
			}
			
		
		/// <summary>
		/// Null, empty and all-whitespace values are all blank; an empty value passes because the
		/// loop never runs.
		/// </summary>
		static public bool IsBlank( ByteString value ) 
			{
			
			if ( value == null ) {
				return true;
				}
			
			for ( int i = 0; i < value.Length; i++ ) {
				bool isSpace = IsWhiteSpace(value[i]);
				if ( isSpace == false ) {
					return false;
					}
				}
			return true;
			}
			

		/// <summary>
		/// Space, bytes 9 through 13, and bytes 160 and 133 count as whitespace.
		/// </summary>
		static private bool IsWhiteSpace( byte value )
			{
			if ( value == ' ' || ( value >= '\t' && value <= '\r' ) ||
				value == 160 || value == 133) 
				{
				return true;
				}
			return false;
			}
		
		static public ByteString Concat( ByteString first, ByteString second ) 
			{
			return first + second;
			}
			
		static public ByteString Concat( ByteString first, byte[] bytes ) 
			{
			return first + new ByteString(bytes, 0, bytes.Length);
			}
			
		static public ByteString Concat( ByteString first, byte[] bytes, int offset, int count ) 
			{
			return first + new ByteString(bytes, offset, count);
			}
		
		 public static implicit operator ByteString ( string value ) 
			 {
			 return new ByteString(value, Encoding.UTF8);
			 }
			 
			 
		 public static implicit operator ByteString ( byte[] value ) 
			 {
			 return new ByteString(value);
			 }
			 
		 /// <summary>
		 /// A null on either side gives a new empty instance, not the other operand. Otherwise both
		 /// arrays are copied into a fresh one: "ab" + "c" copies 2 bytes, then 1 byte at offset 2.
		 /// </summary>
		 public static ByteString operator + ( ByteString left, ByteString right ) 
			 {
			 
			 if ( left == null ) {
				 return new ByteString();
			   }
			
			if ( right == null ) {
				return new ByteString();
				}
				
			byte[] array = new byte[ ( left==null? 0 : left.Length ) + (right==null? 0 : right.Length ) ];
			int offset = 0;
			
			if ( left!= null && left.Length>0) 
				{
				Buffer.BlockCopy(left.data, 0, array, offset, left.Length);
				offset += left.Length;
				}
				
			if ( right != null ) 
				{
				if ( right.Length > 0 ) 
					{
					Buffer.BlockCopy(right.data, 0, array, offset, right.Length);
					}
					
				}
				
			return new ByteString() {data = array};
			}


     /// <summary>
     /// Only the array's own bounds check applies. The setter writes into the possibly shared
     /// array.
     /// </summary>
     public Byte this[int index]
			{
			  get { return data[index]; }
			  set { data[index] = value; }
			}

		public int Length
			{
			get { return this.data.Length; }
			}
			
		
		public int IndexOf( byte[] anyOf )
			{
			return this.IndexOf(anyOf, 0, this.Length);	
			}
		
		public int IndexOf( byte[] anyOf, int startIndex )
			{
			return this.IndexOf(anyOf, startIndex, this.Length - startIndex);
			}
		
		

		/// <summary>
		/// Returns the first index in [startIndex, startIndex + count) holding any byte of anyOf,
		/// or -1. A range past the end throws: with Length 5, startIndex 3 and count 3, the check 3
		/// &gt; 5 - 3 fails.
		/// </summary>
		public int IndexOf( byte[] anyOf, int startIndex, int count )
			{
			if ( anyOf == null ) {
				throw new ArgumentNullException();
				}
				
			if ( startIndex > this.Length ) {
				throw new ArgumentOutOfRangeException();
				}

			if ( startIndex < 0 ) {
				throw new ArgumentOutOfRangeException();
				}

			if (count < 0) {
				throw new ArgumentOutOfRangeException();
				}

			if ( startIndex > this.Length - count ) {
				throw new ArgumentOutOfRangeException();
				}

			int end = startIndex + count;
			for ( int i = startIndex; i < end; i++ ) {
				byte current = this[i];
				for ( int j = 0; j < anyOf.Length; j++ ) {
					if ( anyOf[j] == current ) {
						return i;
						}
					}
				}
			return -1;
			}
		
		public int IndexOf( ByteString value ) 
			{
			return this.IndexOf(value, 0, this.Length, false);
			}
			
		
		public int IndexOf( ByteString value, bool ignoreCase )
			{
			return this.IndexOf(value, 0, this.Length, ignoreCase);
			}
			

		public int IndexOf( ByteString value, int startIndex ) 
			{
			return this.IndexOf(value, startIndex, this.Length - startIndex, false);
			}
			
		public int IndexOf( ByteString value, int startIndex, bool ignoreCase )
			{
			return this.IndexOf(value, startIndex, this.Length - startIndex, ignoreCase);
			}
			

		public int IndexOf( ByteString value, int startIndex, int count ) 
			{
			return this.IndexOf(value, startIndex, count, false);
			}
			
			
		/// <summary>
		/// Returns the first position where Compare over value.Length bytes gives 0. A match cut
		/// short by the end counts as unequal, so searching "abc" for "cd" gives -1. An empty this
		/// returns before the range checks: 0 for an empty value, -1 otherwise.
		/// </summary>
		public int IndexOf( ByteString value, int startIndex, int count, bool ignoreCase ) 
			{
			if ( value == null ) {
				throw new ArgumentNullException();
				}

			if ( startIndex > this.Length ) {
				throw new ArgumentOutOfRangeException();
				}

			if ( this.Length == 0 ) {
				if ( value.Length == 0 ) {
					return 0;
					}
				return -1;
				}

			if ( startIndex < 0 ) {
				throw new ArgumentOutOfRangeException();
				}

			if (count < 0) {
				throw new ArgumentOutOfRangeException();
				}

			if ( startIndex > this.Length - count ) {
				throw new ArgumentOutOfRangeException();
				}

			
			
			int end = startIndex + count;
			
			// An empty value matches at startIndex. If the range reaches the end, the zero-length
			// Compare in the loop still returns startIndex, unless count is 0, which gives -1.
			if ( value.Length == 0 && end < this.Length ) {
				return startIndex;
				}
				
			for ( int i = startIndex;  i < end; i++ ) {
					
				if ( Compare(this, i, value, 0, value.Length, ignoreCase) == 0 ) {
				  return i;
					}
				}
				
			return -1;
				
			}
			

		public int IndexOf( byte value ) 
			{
			return this.IndexOf(value, 0, this.Length, false);
			}
			
		
		public int IndexOf( byte value, bool ignoreCase )
			{
			return this.IndexOf(value, 0, this.Length, ignoreCase);
			}
			

		public int IndexOf( byte value, int startIndex ) 
			{
			return this.IndexOf(value, startIndex, this.Length - startIndex, false);
			}
			
		public int IndexOf( byte value, int startIndex, bool ignoreCase )
			{
			return this.IndexOf(value, startIndex, this.Length - startIndex, ignoreCase);
			}
			

		public int IndexOf( byte value, int startIndex, int count ) 
			{
			return this.IndexOf(value, startIndex, count, false);
			}
			
			
		/// <summary>
		/// ignoreCase folds only ASCII A-Z, so searching for 'a' also finds 'A'.
		/// </summary>
		public int IndexOf( byte value, int startIndex, int count, bool ignoreCase ) 
			{
			if ( startIndex > this.Length ) {
				throw new ArgumentOutOfRangeException();
				}

			if ( startIndex < 0 ) {
				throw new ArgumentOutOfRangeException();
				}

			if (count < 0) {
				throw new ArgumentOutOfRangeException();
				}

			if ( startIndex > this.Length - count ) {
				throw new ArgumentOutOfRangeException();
				}

			int end = startIndex + count;
			for ( int i = startIndex; i < end; i++ ) {
			  if ( CompareByte(this[i], value, ignoreCase) == 0 ) {
					return i;
					}
				}

			return -1;
			}
				
		
		public static int Compare( ByteString left, ByteString right ) 
			{
			return Compare(left, right, false);
			}
			
			
		/// <summary>
		/// Compares the common prefix byte by byte as unsigned values. If the prefix is equal, the
		/// shorter value sorts first: "ab" against "abc" leaves counts 0 and 1, giving -1. Null
		/// sorts before any instance, and two nulls compare 0.
		/// </summary>
		public static int Compare( ByteString left, ByteString right, bool ignoreCase )
			{
			if ( (Object)left == (Object)right ) {
				return 0;
				}
			if ( left == null ) {
				return -1;
				}
			if ( right == null ) {
				return 1;
				}
			int leftCount = left.Length;
			int rightCount = right.Length;
			int max = leftCount > rightCount ? leftCount : rightCount;
			
			for ( int i = 0; i < max && leftCount > 0 && rightCount > 0; i++, leftCount--, rightCount-- ) {
				byte leftByte = left[i];
				byte rightByte = right[i];
				int result = CompareByte(leftByte, rightByte, ignoreCase);
				if ( result != 0 ) {
					return result;
					}
				}
			if ( leftCount == rightCount ) {
				return 0;
				}
			if ( leftCount < rightCount ) {
				return -1;
				}
			return 1;
			}
			

		public static int Compare( ByteString left, int leftIndex, ByteString right, int rightIndex, int length )
			{
			return Compare(left, leftIndex, right, rightIndex, length,false);
			}
			

		/// <summary>
		/// Compares up to length bytes from each index, first cutting each side's count to the
		/// bytes it has. Left "abc" from 2 against right "cd" from 0 with length 2 gives counts 1
		/// and 2. 'c' matches, and the shorter side sorts first, so the result is -1.
		/// </summary>
		public static int Compare( ByteString left, int leftIndex, ByteString right, int rightIndex, int length, bool ignoreCase )
			{
						
			if ( (Object)left == (Object)right && leftIndex == rightIndex ) {
				return 0;
				}
			if ( left == null ) {
				if ( right == null ) {
					return 0;
					}
				return -1;
				}
			if ( right == null ) {
				return 1;
				}
			if ( leftIndex > left.Length || rightIndex > right.Length || leftIndex < 0 || rightIndex < 0 || length < 0) {
				throw new ArgumentOutOfRangeException();
				}
			int leftCount = length;
			int rightCount = length;
			if (left.Length - leftIndex < leftCount) {
				leftCount = left.Length - leftIndex;
				}
			if (right.Length - rightIndex < rightCount) {
				rightCount = right.Length - rightIndex;
				}
			for ( int i = 0; i < length && leftCount > 0 && rightCount > 0; i++, leftCount--, rightCount-- ) {
				byte leftByte = left[i + leftIndex];
				byte rightByte = right[i + rightIndex];
				int result = CompareByte(leftByte, rightByte, ignoreCase );
				if ( result != 0 ) {
					return result;
					}
				}
			if ( leftCount == rightCount ) {
				return 0;
				}
			if ( leftCount < rightCount ) {
				return -1;
				}
			return 1;
			}

		/// <summary>
		/// Folds ASCII A-Z to lower case by adding 32; every other byte compares unchanged.
		/// </summary>
		static private int CompareByte( byte left, byte right, bool ignoreCase )
			{
			
			
			if ( ignoreCase ) {
				if ( left >= 'A' && left <= 'Z') {
					left += 32;
					}
				
				if ( right >= 'A' && right <= 'Z' ) {
					right += 32;
					}
				}

			if ( left == right ) {
				return 0;
				}
			if ( left < right ) {
				return -1;
				}
			return 1;
			}
			

		public ByteString Substring( int startIndex )
			{
			return this.Substring(startIndex, this.Length - startIndex);
			}
			

		/// <summary>
		/// Valid when 0 &lt;= startIndex &lt;= Length and startIndex + count &lt;= Length, so
		/// Substring(Length) is allowed. Count 0 returns a new empty instance; otherwise the bytes
		/// are copied.
		/// </summary>
		public ByteString Substring( int startIndex, int count ) 
			{
			
			if (startIndex < 0) {
				throw new ArgumentOutOfRangeException("startIndex");
				}
				
			if (startIndex > this.Length) {
				throw new ArgumentOutOfRangeException("startIndex");
				}
				
			if ( count < 0 ) {
				throw new ArgumentOutOfRangeException("count");
				}
			
			if ( startIndex > this.Length - count ) {
				throw new ArgumentOutOfRangeException("count");
				}
			
			if ( count == 0 ) {
				return new ByteString();
				}
				
			
			return new ByteString(this.data, startIndex, count);
			}
			
      /// <summary>
      /// Returns the backing array itself, as Bytes does; writing into it changes this instance.
      /// </summary>
      public byte[] ToByteArray() 
      	{
        return this.data;
      	}
      
      /// <summary>
      /// Copies into a new array, unlike ToByteArray, with the same range rules as Substring.
      /// </summary>
      public byte[] CopyRange( int startIndex, int length )
      	{
      	
      	if (startIndex < 0) {
      		throw new ArgumentOutOfRangeException("startIndex");
      		}
      		
      	if (startIndex > this.Length) {
      		throw new ArgumentOutOfRangeException("startIndex");
      		}
      		
			if ( startIndex > this.Length - length ) {
				throw new ArgumentOutOfRangeException("startIndex");
				}
				
      	if ( length < 0 ) {
      		throw new ArgumentOutOfRangeException("length");
      		}
			
			byte[] result = new byte[length];
			
				
			Buffer.BlockCopy(this.data, startIndex, result, 0, length);
			
      	return result;
      	
      	}
      	
      public byte[] Bytes 
      	{
      	get 
      		{
      		return this.data;
      		}
      	}
			
		

		public static readonly ByteString Empty = new ByteString();	


		/// <summary>
		/// The CR LF pair that IsNewLine accepts.
		/// </summary>
		public static readonly ByteString CrLf = new ByteString(new byte[]{13, 10 });

		/// <summary>
		/// Decodes with UTF-8, the same encoding the implicit string conversion uses.
		/// </summary>
		public override String ToString()
			{
			return Encoding.UTF8.GetString(this.data, 0, this.data.Length);
			}

		public string DecodeString(Encoding enc)
			{
			return enc.GetString(this.data, 0, this.data.Length);
			}
    }

}

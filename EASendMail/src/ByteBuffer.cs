/*
 * Accumulates bytes in a growable array and searches them. length counts the used bytes at the
 * front of buffer, and everything past it is spare capacity. Strings are appended as UTF-8, and
 * every append goes through AppendRange, which grows the array by EnsureCapacity before copying.
 * Clear and TrimEnd only lower length, so old bytes stay in the array until they are overwritten.
 * Searches look only at the used part and return -1 when nothing matches; ByteCursor sources are
 * read without moving them.
 */
using System;
using System.Text;

namespace EASendMail
{
    internal sealed class ByteBuffer
    {
        /// <summary>
        /// Count of valid bytes at the start of buffer; ToArray, ToString and every search stop at
        /// it.
        /// </summary>
        int length;

        internal byte[] buffer = new byte[0];

        public ByteBuffer() 
        {
            length = 0;
            // The field initializer has already set an empty array, so NextCapacity returns 256
            // here.
            buffer = new byte[NextCapacity()];
        }

        public ByteBuffer(int capacity)
        {
            length = 0;
            buffer = new byte[capacity];
        }

        public ByteBuffer(byte[] source)
        {
            if (source == null)
            {
                Release();
                return;
            }

            length = source.Length;
            // NextCapacity sees the empty initial array and gives 256, so a 10-byte source gets a
            // 256-byte array while a 1000-byte source gets exactly 1000.
            buffer = new byte[Math.Max(NextCapacity(), length)];
            Buffer.BlockCopy(source, 0, buffer, 0, length);
        }

        public ByteBuffer(byte[] source, int offset, int count)
        {
            if (source == null)
            {
                Release();
                return;
            }

            // count bytes are copied from offset; a range past the end of source makes BlockCopy
            // throw.
            length = count;
            buffer = new byte[Math.Max(NextCapacity(), length)];
            Buffer.BlockCopy(source, offset, buffer, 0, length);
        }

        ~ByteBuffer()
        {
            Release();
        }
        

        /// <summary>
        /// Strips trailing bytes that appear anywhere in trimChars, in any order; for "\r\n" both CR
        /// and LF are removed.
        /// </summary>
        public void TrimEnd(string trimChars)
        {
            //remove trailing bytes found in trimChars
            if (trimChars.Length == 0)
                return;

            // Each UTF-8 byte of trimChars is matched on its own, so a multi-byte character strips
            // any trailing byte that occurs in its encoding.
            byte[] trimBytes = System.Text.Encoding.UTF8.GetBytes(trimChars);
            int i = 0;
            int j;

            j = length - 1;

            while (j >= 0)
            {
                Boolean find = false;

                for (int k = 0; k < trimBytes.Length; k++)
                {
                    if (buffer[j] == trimBytes[k])
                    {
                        find = true;
                        break;
                    }

                }

                if (find == true)
                {
                    i++;
                    j--;
                    continue;
                }


                break;
            }

            // Only length drops. For abc followed by CR LF CR LF with trimChars CR LF, i reaches 4
            // and length goes from 7 to 3; the bytes themselves stay in the array.
            length -= i;
        }

        public void AppendString(string value)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
            AppendBytes(bytes);
        }

        public void Clear()
        {
            // Capacity is kept, so later appends reuse the same array.
            length = 0;
        }

        public byte[] ToArray()
        {
            byte[] result = new byte[length];
            Buffer.BlockCopy(buffer, 0, result, 0, length);
            return result;
        }

        private void EnsureCapacity(int count)
        {
            // Grows only when free space is not strictly greater than count, so after any append
            // at least one byte of capacity stays free.
            if (buffer.Length - length > count)
                return;

            byte[] oldBuffer = buffer;
            int oldLength = length;
            // The new size is the old capacity plus count, doubled while below 10485760 bytes and
            // otherwise raised by 10485760. With capacity 256, length 250 and count 10, free space
            // 6 is too small and the array becomes 532 bytes.
            int newSize = buffer.Length + count;

            if (newSize < 10485760) newSize *= 2;
            else newSize += 10485760;

            buffer = new byte[newSize];
            // Only the used bytes are carried into the new array.
            Buffer.BlockCopy(oldBuffer, 0, buffer, 0, oldLength);
            length = oldLength;
        }

        public void AppendBytes(byte[] bytes)
        {
            AppendRange(bytes, 0, bytes.Length);
        }

        public void AppendRemaining(ByteCursor cursor)
        {
            // Copies from the cursor's position to the end of its array; the cursor's position is
            // not changed.
            AppendRange(cursor.bytes, cursor.position, cursor.bytes.Length - cursor.position);
        }

        public void AppendFrom(ByteCursor cursor, int count)
        {
            // Copies count bytes starting at the cursor's position without moving the cursor.
            AppendRange(cursor.bytes, cursor.position, count);
        }

        public void AppendByte(byte value)
        {
            byte[] bytes = new byte[1];
            bytes[0] = value;
            AppendBytes(bytes);
        }

        /// <summary>
        /// Copies count bytes from offset after ensuring room; a null array or a bad range throws
        /// from BlockCopy.
        /// </summary>
        public void AppendRange(byte[] source, int offset, int count)
        {
            EnsureCapacity(count);            
            Buffer.BlockCopy(source, offset, buffer, length, count);
            length += count;
        }

        public void AppendBuffer(ByteBuffer other)
        {
            // Reads the other buffer's array directly and takes only its used length.
            AppendRange(other.buffer, 0, other.Length);
        }

        /// <summary>
        /// Leaves length 0 with a 2-byte array, so the buffer is empty afterwards.
        /// </summary>
        public void Release() // delete
        {
            length = 0;
            buffer = null;
            buffer = new byte[2];
        }

        /// <summary>
        /// The constructors call this while buffer is still the empty initial array, so there it
        /// yields 256; growth during appends goes through EnsureCapacity instead.
        /// </summary>
        private int NextCapacity()
        {
            //default: 256 bytes
            if (buffer.Length == 0)
                return 256;

            //after 10M: increment with 10M
            if (buffer.Length > 10485760)
                return (buffer.Length + 10485760);

            //before 10M: increment with double size
            return (buffer.Length * 2);
        }

        public int Length
        {
            get
            {
                return length;
            }
        }

        public int IndexOfString(string value)
        {
            byte[] pattern = System.Text.Encoding.UTF8.GetBytes(value);
            return IndexOfBytes(pattern);
        }

        public int IndexOfByte(byte value)
        {
            int i;

            for (i = 0; i < length; i++)
            {
                if (buffer[i] == value)
                    return i;
            }

            return -1;
        }

        public int IndexOfChar(char value)
        {
            // The cast stores the char as a single byte, so characters above 255 are not looked up
            // by their UTF-8 encoding.
            return IndexOfByte((byte)value);
        }

        public int IndexOfBytes(byte[] pattern)
        {
            //should return index, forward order
            if (pattern == null)
                return -1;

            if (pattern.Length == 0)
                return -1;

            if (pattern.Length > length)
                return -1;

            int i;

            // Tries each start position in order and stops once fewer than pattern.Length bytes
            // remain. In a buffer holding a, CR, LF, b, the pattern CR LF matches at index 1.
            for (i = 0; i < length; i++)
            {
                int j = i;
                int k = 0;

                //find match byte or byte sequence
                if (length - j < pattern.Length)
                    return -1;

                while (j < length && k < pattern.Length && buffer[j] == pattern[k])
                {
                    j++;
                    k++;
                }

                if (k == pattern.Length)
                    return i;
            }

            return -1;

        }

        public int LastIndexOfString(string value)
        {
            byte[] pattern = System.Text.Encoding.UTF8.GetBytes(value);
            return LastIndexOfBytes(pattern);
        }

        public int LastIndexOfBytes(byte[] pattern)
        {
            //should return index, backward order

            if (pattern == null)
                return -1;

            if (pattern.Length == 0)
                return -1;

            if (pattern.Length > length)
                return -1;

            int i;

            // Start positions are tried from the end backwards. Starts closer to the end than the
            // pattern length fail because the inner loop stops at length, so the result is the
            // start of the last full match.
            for (i = length - 1; i >= 0; i--)
            {
                int j = i;
                int k = 0;

                while (j < length && k < pattern.Length && buffer[j] == pattern[k])
                {
                    j++;
                    k++;
                }

                if (k == pattern.Length)
                    return i;
            }

            return -1;
        }

        public int LastIndexOfChar(char value)
        {
            return LastIndexOfByte((byte)value);
        }

        public int LastIndexOfByte(byte value)
        {
            int i;

            for (i = length - 1; i >= 0; i--)
            {
                if (buffer[i] == value)
                    return i;
            }

            return -1;
        }

		public override string ToString()
		{
            // Decodes only the used bytes as UTF-8.
            return System.Text.Encoding.UTF8.GetString(buffer, 0, length);
		}
        
    }
}

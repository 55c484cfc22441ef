using System;
using System.Text;

namespace EASendMail
{
    /// <summary>
    /// Growable byte buffer: only the first length bytes are content; the rest of the array is
    /// spare capacity.
    /// </summary>
    internal sealed class ByteBuffer
    {
        int length;

        internal byte[] buffer = new byte[0];

        public ByteBuffer() 
        {
            length = 0;
            buffer = new byte[NextCapacity()];
        }

        public ByteBuffer(int a)
        {
            length = 0;
            buffer = new byte[a];
        }

        public ByteBuffer(byte[] a)
        {
            if (a == null)
            {
                // A null source leaves the buffer in the state Release sets.
                Release();
                return;
            }

            length = a.Length;
            buffer = new byte[Math.Max(NextCapacity(), length)];
            Buffer.BlockCopy(a, 0, buffer, 0, length);
        }

        public ByteBuffer(byte[] a, int b, int s)
        {
            if (a == null)
            {
                Release();
                return;
            }

            length = s;
            buffer = new byte[Math.Max(NextCapacity(), length)];
            Buffer.BlockCopy(a, b, buffer, 0, length);
        }

        ~ByteBuffer()
        {
            Release();
        }
        

        /// <summary>
        /// Strips trailing bytes that appear anywhere in a, in any order; for "\r\n" both CR and LF
        /// are removed.
        /// </summary>
        public void TrimEnd(string a)
        {
            //remove trailing bytes found in a
            if (a.Length == 0)
                return;

            byte[] v1 = System.Text.Encoding.UTF8.GetBytes(a);
            int i = 0;
            int j;

            j = length - 1;

            while (j >= 0)
            {
                Boolean find = false;

                for (int s = 0; s < v1.Length; s++)
                {
                    if (buffer[j] == v1[s])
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

            // Only length shrinks; the removed bytes stay in the array.
            length -= i;
        }

        public void AppendString(string a)
        {
            byte[] b = System.Text.Encoding.UTF8.GetBytes(a);
            AppendBytes(b);
        }

        /// <summary>
        /// Keeps the array, so capacity is reused.
        /// </summary>
        public void Clear()
        {
            length = 0;
        }

        public byte[] ToArray()
        {
            byte[] a = new byte[length];
            Buffer.BlockCopy(buffer, 0, a, 0, length);
            return a;
        }

        private void EnsureCapacity(int a)
        {
            // Grows only when free space is not strictly larger than the request, so an exact fit
            // still grows.
            if (buffer.Length - length > a)
                return;

            byte[] b = buffer;
            int i = length;
            // New size is the old capacity plus the request, doubled under 10485760 bytes; for
            // example 256 + 100 gives 712.
            int s = buffer.Length + a;

            if (s < 10485760) s *= 2;
            else s += 10485760;

            buffer = new byte[s];
            Buffer.BlockCopy(b, 0, buffer, 0, i);
            length = i;
        }

        public void AppendBytes(byte[] a)
        {
            AppendRange(a, 0, a.Length);
        }

        public void AppendRemaining(ByteCursor a)
        {
            AppendRange(a.bytes, a.position, a.bytes.Length - a.position);
        }

        public void AppendFrom(ByteCursor a, int b)
        {
            AppendRange(a.bytes, a.position, b);
        }

        public void AppendByte(byte a)
        {
            byte[] b = new byte[1];
            b[0] = a;
            AppendBytes(b);
        }

        /// <summary>
        /// Copies s bytes from offset b after ensuring room; a null array or a bad range throws
        /// from BlockCopy.
        /// </summary>
        public void AppendRange(byte[] a, int b, int s)
        {
            EnsureCapacity(s);            
            Buffer.BlockCopy(a, b, buffer, length, s);
            length += s;
        }

        public void AppendBuffer(ByteBuffer a)
        {
            AppendRange(a.buffer, 0, a.Length);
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
        /// Uses the current array size, so it gives 256 only while the array is still the initial
        /// empty one.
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

        public int IndexOfString(string a)
        {
            byte[] b = System.Text.Encoding.UTF8.GetBytes(a);
            return IndexOfBytes(b);
        }

        public int IndexOfByte(byte a)
        {
            int i;

            for (i = 0; i < length; i++)
            {
                byte b = buffer[i];
                byte c = a;

                if (b == c)
                    return i;
            }

            return -1;
        }

        public int IndexOfChar(char a)
        {
            return IndexOfByte((byte)a);
        }

        /// <summary>
        /// Returns the first index where the whole sequence matches, or -1; an empty or null
        /// pattern is -1.
        /// </summary>
        public int IndexOfBytes(byte[] a)
        {
            //should return index, forward order
            if (a == null)
                return -1;

            if (a.Length == 0)
                return -1;

            if (a.Length > length)
                return -1;

            int i;

            for (i = 0; i < length; i++)
            {
                int j = i;
                int k = 0;

                //find match byte or byte sequence
                if (length - j < a.Length)
                    return -1;

                while (j < length && k < a.Length && buffer[j] == a[k])
                {
                    j++;
                    k++;
                }

                if (k == a.Length)
                    return i;
            }

            return -1;

        }

        public int LastIndexOfString(string a)
        {
            byte[] b = System.Text.Encoding.UTF8.GetBytes(a);
            return LastIndexOfBytes(b);
        }

        public int LastIndexOfBytes(byte[] a)
        {
            //should return index, backward order

            if (a == null)
                return -1;

            if (a.Length == 0)
                return -1;

            if (a.Length > length)
                return -1;

            int i;

            // Scans starting points from the end; the inner loop stops at length, so a partial
            // match at the tail does not count.
            for (i = length - 1; i >= 0; i--)
            {
                int j = i;
                int k = 0;

                while (j < length && k < a.Length && buffer[j] == a[k])
                {
                    j++;
                    k++;
                }

                if (k == a.Length)
                    return i;
            }

            return -1;
        }

        public int LastIndexOfChar(char a)
        {
            return LastIndexOfByte((byte)a);
        }

        public int LastIndexOfByte(byte a)
        {
            int i;

            for (i = length - 1; i >= 0; i--)
            {
                byte b = buffer[i];
                byte c = a;

                if (b == c)
                    return i;
            }

            return -1;
        }

		public override string ToString()
		{
            return System.Text.Encoding.UTF8.GetString(buffer, 0, length);
		}
        
    }
}

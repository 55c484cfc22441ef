/*
 * Wraps a StringBuilder as a buffer of characters that can also be read and written as bytes. Each
 * byte maps to the char with the same code (0–255) on the way in, and each char converts back to a
 * byte on the way out. Methods search for the first or last match of a character, append, insert,
 * remove and copy out ranges, either as strings or as new independent StringBuffer instances.
 * Index and range checks are left to StringBuilder, which throws on out-of-range arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EASendMail
{
    internal class StringBuffer
    {
        /// <summary>
        /// Protected so derived classes can work on the same builder directly.
        /// </summary>
        protected StringBuilder buffer = new StringBuilder();

        public StringBuffer()
        {
        }

        /// <summary>
        /// Scans from the start and returns the first matching index, or -1 if the buffer is empty
        /// or has no match. Example: on "a:b:c", ':' gives 1.
        /// </summary>
        public int IndexOfChar(char value)
        {
            int result = -1;
            if (buffer.Length <= 0)
                return result;
            int length = buffer.Length;
            int index = 0;
            while (index < length)
            {
                if (value == buffer[index])
                {
                    result = index;
                    break;
                }
                index++;
            }
            return result;
        }

        /// <summary>
        /// Converts the byte to the char with the same numeric code, so 0x3A matches ':'.
        /// </summary>
        public int IndexOfByte(Byte value)
        {
            return IndexOfChar(System.Convert.ToChar(value));
        }

        /// <summary>
        /// Scans backwards from the end, so on "a:b:c" ':' gives 3. Returns -1 if the buffer is
        /// empty or has no match.
        /// </summary>
        public int LastIndexOfChar(char value)
        {
            int i = -1;
            if (buffer.Length <= 0)
                return i;
            int j = buffer.Length - 1;
            while (j >= 0)
            {
                if (value == buffer[j])
                {
                    i = j;
                    break;
                }
                j--;
            }
            return i;
        }

        public int LastIndexOfByte(Byte value)
        {
            return LastIndexOfChar(System.Convert.ToChar(value));
        }

        public int GetLength()
        {
            return buffer.Length;
        }

        public void Clear()
        {
            // Removes the full current length, leaving the buffer empty so it can be reused.
            buffer.Remove(0, buffer.Length);
        }

        public void RemoveRange(int start, int length)
        {
            buffer.Remove(start, length);
        }

        public void InsertString(int index, string value)
        {
            buffer.Insert(index, value);
        }

        public void InsertChar(int index, char c)
        {
            buffer.Insert(index, c);
        }

        public void InsertByte(int index, Byte value)
        {
            buffer.Insert(index, System.Convert.ToChar(value));
        }

        public void EnsureCapacity(int i)
        {
            buffer.EnsureCapacity(i);
        }

        /// <summary>
        /// The range is copied out as a string into a new buffer, so later changes to either buffer
        /// do not affect the other.
        /// </summary>
        public StringBuffer SubBuffer(int start, int length)
        {
            StringBuffer result = new StringBuffer();
            result.AppendString(GetRange(start, length));
            return result;
        }

        public StringBuffer SubBufferFrom(int start)
        {
            StringBuffer result = new StringBuffer();
            result.AppendString(GetRangeFrom(start));
            return result;
        }

        public string GetRange(int start, int length)
        {
            return buffer.ToString(start, length);
        }

        public string GetRangeFrom(int start)
        {
            // The length is worked out from start, so start equal to the current length gives an
            // empty string.
            return buffer.ToString(start, buffer.Length - start);
        }

        public void AppendString(string value)
        {
            buffer.Append(value);
        }

        public void AppendSubstring(string value, int i, int j)
        {
            // The second number is a count, not an end index: ("hello", 1, 3) appends "ell".
            buffer.Append(value.Substring(i, j));
        }

        public void AppendChar(char c)
        {
            buffer.Append(c);
        }

        public void AppendByte(byte value)
        {
            buffer.Append(System.Convert.ToChar(value));
        }

        public char CharAt(int index)
        {
            return buffer[index];
        }

        /// <summary>
        /// Convert.ToByte throws OverflowException if the char's code is above 255, which can only
        /// happen for text added through the string or char methods.
        /// </summary>
        public byte ByteAt(int index)
        {
            return System.Convert.ToByte(buffer[index]);
        }

        public override string ToString()
        {
            return buffer.ToString();
        }     
    }
}

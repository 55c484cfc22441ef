/*
 * Walks a byte array with a movable position, for parsing text such as header lines. A cursor is
 * an array reference plus an index. Converting from byte[], or from a string as UTF-8, gives a
 * cursor at 0; Clone, Offset and the search methods return new cursors that share the same array.
 * The ++, -- and + operators change the cursor they are given and return that same instance, so
 * every variable holding it moves too. Searches return null when nothing is found, reads copy
 * bytes without moving the position, and the comparison methods return 0, 1 or -1.
 */
using System;
using System.Text;

namespace EASendMail
{
    class ByteCursor
    {
        /// <summary>
        /// Shared with every cursor made by Clone, Offset or a search, so a WriteCurrent through
        /// one of them is seen through all of them.
        /// </summary>
        internal byte[] bytes;
        /// <summary>
        /// Index of the current byte; it may equal bytes.Length, which marks the end.
        /// </summary>
        internal int position;


        public ByteCursor() 
        {
        }

        public byte[] Data
        {
            get { return bytes; }
        }

        public static implicit operator ByteCursor(byte[] buffer)
        {
            ByteCursor ptr = new ByteCursor();
            ptr.bytes = buffer;
            return ptr;
        }

        public static implicit operator ByteCursor(string buffer)
        {
            ByteCursor ptr = new ByteCursor();
            ptr.bytes = System.Text.Encoding.UTF8.GetBytes(buffer);
            return ptr;
        }

        public bool IsAtEnd
        {
            get 
            { 
                return (position >= bytes.Length); 
            }
        }

        public bool HasData
        {
            get 
            {
                return (position < bytes.Length);
            }
        }

        public int Position
        {
            get
            {
                return position;
            }
        }

        public byte Current
        {
            get
            {
                // At the exact end 0 is returned instead of throwing, so a real zero byte and the
                // end look alike; a position past the end still throws.
                if (position == bytes.Length)
                    return 0;

                return bytes[position];
            }
        }

        public byte CurrentLower
        {
            get
            {
                int i = position;
                int len = bytes.Length;

                if (i != len)
                {
                    byte b = bytes[position];
                    // ASCII A to Z (65 to 90) become lowercase by adding 32; other bytes,
                    // including non-ASCII ones, are returned unchanged.
                    if (b >= 65 && b <= 90)
                        b += 32;
                    return b;
                }

                return 0;
            }
        }

        public bool IsNull()
        {
            return (bytes == null);
        }

        public static bool operator > (ByteCursor p1, ByteCursor p2)
        {
            // Ordering is defined only for cursors over the same array instance. Arrays compare by
            // reference, so two arrays with equal contents still throw.
            if (!p1.bytes.Equals(p2.bytes))
                throw new ArgumentException();

            return p1.position > p2.position;
        }

        public static bool operator >= (ByteCursor p1, ByteCursor p2)
        {
            if (p1.bytes != p2.bytes)
                throw new ArgumentException();

            return p1.position >= p2.position;
        }

        public static bool operator < (ByteCursor p1, ByteCursor p2)
        {
            if (p1.bytes != p2.bytes)
                throw new ArgumentException();

            return p1.position < p2.position;
        }

        public static bool operator <= (ByteCursor p1, ByteCursor p2)
        {
            if (p1.bytes != p2.bytes)
                throw new ArgumentException();

            return p1.position <= p2.position;
        }

        public byte[] ReadBytes(int count)
        {
            int requested = count;

            // The count is cut to the bytes left, and the position does not move.
            if (requested > bytes.Length - position)
                count = bytes.Length - position;

            byte[] result = new byte[count];
            Buffer.BlockCopy(bytes, position, result, 0, count);

            return result;
        }

        public byte[] ReadRemaining()
        {
            int count = bytes.Length - position;

            byte[] result = new byte[count];
            Buffer.BlockCopy(bytes, position, result, 0, count);

            return result;
        }

        public byte Peek()
        {
            if (position == bytes.Length)
                return 0;

            return bytes[position];
        }

        public byte PeekAt(int offset)
        {
            // Only an offset landing exactly on the end returns 0; a larger one throws.
            if (position + offset == bytes.Length)
                return 0;

            return bytes[position+offset];
        }

        public static ByteCursor operator ++(ByteCursor ptr)
        {
            // Changes this instance in place, so a variable copied from it, as z from pos in
            // FindLineEnd, moves with it.
            ptr.position++;
            return ptr;
        }

        public static ByteCursor operator +(ByteCursor ptr, int offset)
        {
            ptr.position = ptr.position + offset;
            return ptr;
        }

        public static ByteCursor operator --(ByteCursor ptr)
        {
            ptr.position--;
            return ptr;
        }

        public static int operator - (ByteCursor p1, ByteCursor p2)
        {
            // Gives the distance between the two positions; unlike the ordering operators it does
            // not check that both cursors share an array.
            return p1.position - p2.position;
        }

        public ByteCursor Offset(int offset)
        {
            ByteCursor result = new ByteCursor();
            result.bytes = bytes;
            // The new position is not checked against the array length.
            result.position = position + offset;
            return result;
        }

        public ByteCursor Clone()
        {
            ByteCursor result = new ByteCursor();
            result.bytes = bytes;
            result.position = position;
            return result;
        }

        public int Remaining
        {
            get
            {
                return bytes.Length - position;
            }
        }

        public ByteCursor IndexOfChar(char value)
        {
            return (IndexOfByte(System.Convert.ToByte(value)));
        }

        public ByteCursor LastIndexOfChar(char value)
        {
            return (LastIndexOfByte(System.Convert.ToByte(value)));
        }

        public ByteCursor LastIndexOfByte(byte value)
        {
            ByteCursor result = null;

            // Scans from the last byte down to the current position inclusive and returns a new
            // cursor at the match, or null.
            int len = bytes.Length - 1;

            while (len >= position)
            {
                if (bytes[len] == value)
                {
                    result = new ByteCursor();
                    result.position = len;
                    result.bytes = bytes;
                    break;
                }

                len--;
            }

            return result;
        }

        public ByteCursor IndexOfByte(byte value)
        {
            ByteCursor result = null;

            int len = bytes.Length;
            int i = position;

            while (i < len)
            {
                if (bytes[i] == value)
                {
                    result = new ByteCursor();
                    result.position = i;
                    result.bytes = bytes;
                    break;
                }

                i++;
            }

            return result;
        }

        /// <summary>
        /// Matches any single byte in anyOf, not the sequence, so "\r\n" finds the first CR or the
        /// first LF.
        /// </summary>
        public ByteCursor IndexOfBytes(byte[] anyOf)
        {
            ByteCursor result = null;

            int len = bytes.Length;
            int i = position;
            int len1;
            int j;

            while (i < len)
            {
                byte current = bytes[i];
                len1 = anyOf.Length;
                j = 0;

                while (j < len1)
                {
                    if (current == anyOf[j])
                    {
                        result = new ByteCursor();
                        result.position = i;
                        result.bytes = bytes;
                        return result;
                    }

                    j++;
                }

                i++;
            }

            return result;
        }

        public ByteCursor IndexOfString(string value)
        {
            byte[] anyOf = System.Text.Encoding.UTF8.GetBytes(value);
            // The string's UTF-8 bytes are used as a set of single bytes, as in IndexOfBytes.
            return IndexOfBytes(anyOf);
        }

        public ByteCursor FindLineEnd()
        {
            // Finds the first CR or LF at or after the position. The search returns a new cursor,
            // so stepping z does not move this one.
            ByteCursor pos = IndexOfString("\r\n");

            ByteCursor z = pos;

            if (z == null)
                return null;

            byte b = z.Current;

            // A CR followed by LF is passed as one break, and a lone CR or LF as one byte. From 0
            // in ab CR LF cd the result is at 4; in ab LF cd it is at 3.
            if (b == 13)
            {
                z++;

                if (z.Current == 10)
                {
                    z++;
                }
            }
            else
            {
                z++;
            }

            return z;
        }

        public ByteCursor FindCrLf()
        {
            return(IndexOfString("\r\n"));
        }

        /// <summary>
        /// Steps from line break to line break until one is directly followed by another CR or LF,
        /// that is, an empty line. It returns the cursor at that second break, or null if none
        /// appears before the end. In A: 1 CR LF B: 2 CR LF CR LF body, starting from 0, the result
        /// is at 12.
        /// </summary>
        public ByteCursor ReadLine()
        {
            ByteCursor j = Clone();

            while (true)
            {
                j = j.FindCrLf();

                if (j == null)
                    return null;

                if (j.Current == 13)
                {
                    j++;
                    if (j.Current == 10)
                    {
                        j++;
                    }
                }
                else
                {
                    j++;
                }

                // Current returns 0 at the end, so a break at the very end does not count, and the
                // next search from the end returns null.
                if (j.Current == 13 || j.Current == 10)
                    return j;
            }
        }

        public ByteCursor ReadLineWithoutBreak()
        {
            ByteCursor j = Clone();

            while (true)
            {
                j = j.FindCrLf();

                if (j == null)
                    return null;

                if (j.Current == 13)
                {
                    j++;
                    if (j.Current == 10)
                    {
                        j++;
                    }
                }
                else
                {
                    j++;
                }

                if (j.Current != 13 && j.Current != 10)
                    continue;

                // Unlike ReadLine, this also passes the empty line's own break. For A: 1 CR LF B:
                // 2 CR LF CR LF body the result is at 14, where body begins.
                if (j.Current == 13)
                {
                    j++;
                    if (j.Current == 10)
                    {
                        j++;
                    }
                }
                else
                {
                    j++;
                }

                return j;
            }
        }

        public ByteCursor ReadToLineBreak()
        {
            ByteCursor j = Clone();

            while (true)
            {
                j = j.FindCrLf();

                if (j == null)
                    return null;

                // b keeps the break's position before it is stepped over, so for the same text the
                // result is 10, the break that ends the last non-empty line.
                ByteCursor b = j.Clone();

                if (j.Current == 13)
                {
                    j++;
                    if (j.Current == 10)
                    {
                        j++;
                    }
                }
                else
                {
                    j++;
                }

                if (j.Current == 13 || j.Current == 10)
                    return b;
            }
        }

        public static int CompareString(ByteCursor a, string b)
        {
            ByteCursor pattern = System.Text.Encoding.UTF8.GetBytes(b);
            return Compare(a, pattern);
        }

        /// <summary>
        /// Walks both cursors while their bytes match. Current gives 0 at an end, so reaching a's
        /// end while the bytes are still equal means both ended together, and the result is 0.
        /// </summary>
        public static int Compare(ByteCursor a, ByteCursor b)
        {
            ByteCursor chrS = a.Clone();
            ByteCursor chrB = b.Clone();

            while (chrS.Current == chrB.Current)
            {
                if (chrS.HasData)
                {
                    chrS++;
                    chrB++;
                    continue;
                }

                return 0;
            }

            // After a mismatch, -1 means a sorts after b and 1 means a sorts first, the reverse of
            // String.Compare. abc against ab gives -1, ab against abc gives 1, and abc against abd
            // gives 1 because 99 is below 100.
            if (chrS.HasData && chrB.IsAtEnd)
                return -1;

            if (!chrS.HasData)
            {
                if (chrB.HasData)
                {
                    if (chrS.IsAtEnd)
                        return 1;
                }
            }

            // The loop above exits only on unequal bytes, so here <= acts as <, and the body runs
            // at most once.
            while (chrS.Current <= chrB.Current)
            {
                return 1;
            }

            return -1;
        }

        public static int CompareStringIgnoreCase(ByteCursor a, string b)
        {
            ByteCursor pattern = System.Text.Encoding.UTF8.GetBytes(b);
            return CompareIgnoreCase(a, pattern);
        }

        public static int CompareIgnoreCase(ByteCursor a, ByteCursor b)
        {
            ByteCursor chrS = a.Clone();
            ByteCursor chrB = b.Clone();

            // Same rules as Compare, with ASCII letters folded to lowercase on both sides.
            while (chrS.CurrentLower == chrB.CurrentLower)
            {
                if (chrS.HasData)
                {
                    chrS++;
                    chrB++;
                    continue;
                }

                return 0;
            }

            if (chrS.HasData && chrB.IsAtEnd)
                return -1;

            if (!chrS.HasData)
            {
                if (chrB.HasData)
                {
                    if (chrS.IsAtEnd)
                        return 1;
                }
            }

            while (chrS.CurrentLower <= chrB.CurrentLower)
            {
                return 1;
            }

            return -1;
        }

        public static int ComparePrefixString(ByteCursor a, string b, int s)
        {
            ByteCursor pattern = System.Text.Encoding.UTF8.GetBytes(b);
            return ComparePrefix(a, pattern, s);
        }

        /// <summary>
        /// Compares at most s bytes; i counts the bytes found equal so far, starting at 1 for the
        /// byte under the cursors. With a over HELO x, b over HELO and s 4, the result is 0 on the
        /// fourth byte. If both cursors end together after at least one step, before s is reached,
        /// the result is also 0. A mismatch falls through to the ordering rules of Compare.
        /// </summary>
        public static int ComparePrefix(ByteCursor a, ByteCursor b, int s)
        {
            ByteCursor c = a.Clone();
            ByteCursor o = b.Clone();
            int i = 1;

            while (c.Current == o.Current)
            {
                if (c.HasData && i < s)
                {
                    c++;
                    o++;
                    i++;
                    continue;
                }
                else if (c.Current == o.Current && i == s)
                {
                    return 0;
                }
                else if (c.IsAtEnd && o.IsAtEnd && i > 1)
                {
                    return 0;
                }

                break;
            }

            if (c.HasData && o.IsAtEnd)
                return -1;

            if (!c.HasData)
            {
                if (o.HasData)
                {
                    if (c.IsAtEnd)
                        return 1;
                }
            }

            while (c.Current <= o.Current)
            {
                return 1;
            }

            return -1;
        }

        public static int ComparePrefixStringIgnoreCase(ByteCursor a, string b, int s)
        {
            ByteCursor pattern = System.Text.Encoding.UTF8.GetBytes(b);
            return ComparePrefixIgnoreCase(a, pattern, s);
        }


        /// <summary>
        /// Tries each start position from a's position onward, comparing pattern.Remaining bytes,
        /// and returns the first position where all of them match, or null. The returned cursor is
        /// the clone that was stepped, so its position is absolute in a's array: searching x-abc
        /// for abc gives 2.
        /// </summary>
        public static ByteCursor FindString(ByteCursor a, string b)
        {
            ByteCursor pattern = System.Text.Encoding.UTF8.GetBytes(b);
            ByteCursor c = a.Clone();

            while (c.IsAtEnd != true)
            {
                if (ComparePrefix(c, pattern, pattern.Remaining) == 0)
                    return c;

                c++;
            }

            return null;
        }

        /// <summary>
        /// Mirrors ComparePrefix with ASCII letters folded to lowercase.
        /// </summary>
        public static int ComparePrefixIgnoreCase(ByteCursor a, ByteCursor b, int s)
        {
            ByteCursor c = a.Clone();
            ByteCursor o = b.Clone();
            int i = 1;

            while (c.CurrentLower == o.CurrentLower)
            {
                if (c.HasData && i < s)
                {
                    c++;
                    o++;
                    i++;
                    continue;
                }
                else if (c.CurrentLower == o.CurrentLower && i == s)
                {
                    return 0;
                }
                else if (c.IsAtEnd && o.IsAtEnd && i > 1)
                {
                    return 0;
                }

                break;
            }

            if (c.HasData && o.IsAtEnd)
                return -1;

            if (!c.HasData)
            {
                if (o.HasData)
                {
                    if (c.IsAtEnd)
                        return 1;
                }
            }

            while (c.CurrentLower <= o.CurrentLower)
            {
                return 1;
            }

            return -1;
        }

        public override String ToString()
        {
            // Decodes from the position to the end of the array as UTF-8.
            return System.Text.Encoding.UTF8.GetString(bytes, position, Remaining);
        }

        protected internal void WriteCurrent(byte value)
        {
            // Writes into the shared array, so every cursor over it sees the change.
            bytes[position] = value;
		}

        public String ReadString(int count)
        {
            int remaining = bytes.Length - position;

            // count is clamped to the bytes left, and the position stays where it is.
            if (remaining < count)
                count = bytes.Length - position;

            return System.Text.Encoding.UTF8.GetString(bytes, position, count);
        }
    }
}

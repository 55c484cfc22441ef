/*
 * Holds an ordered, editable list of MailAddress2 entries and builds it from address strings.
 * Parse splits text at commas, semicolons and, by default, line feeds, but not at any of these
 * between double quotes, and appends one MailAddress2 per non-empty piece. Add, Remove, indexing
 * and the other list members work directly on the one backing list. SplitbyDomain works on a Copy
 * and uses RemoveFromDomain to form one group per domain, compared without regard to case.
 * ToString and ToEncodedString join the entries with a comma and a line break.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EASendMail
{
    public sealed class AddressCollection2 : IList<MailAddress2>, IAddressCollection
    {
        /// <summary>
        /// Separator set used by Parse. The double quote never ends an address; it only switches
        /// quoted mode on and off, so separators inside quotes are kept.
        /// </summary>
        private string m_strDelimiters = ",;\n\"";
               
        /// <summary>
        /// Backing store for every list member. Order is insertion order, and the same instance can
        /// appear more than once.
        /// </summary>
        List<MailAddress2> _AddrQueue = new List<MailAddress2>();

        public AddressCollection2()
        {
        }

        public AddressCollection2(string addresses)
        {
            Parse(addresses);
        }

        /// <summary>
        /// When notParseLineBreak is true, a line feed stays inside an address instead of splitting
        /// it. The field is reset to the default set after parsing, so a later Add(string) on this
        /// instance splits at line feeds again.
        /// </summary>
        internal AddressCollection2(string addresses, bool notParseLineBreak)
        {
            if (notParseLineBreak)
                m_strDelimiters = ",;\"";
            else
                m_strDelimiters = ",;\n\"";

            Parse(addresses);

            m_strDelimiters = ",;\n\"";
        }

        public IEnumerator<MailAddress2> GetEnumerator()
        {
            return _AddrQueue.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// May append zero, one or several addresses, depending on how many non-empty pieces Parse
        /// finds.
        /// </summary>
        public void Add(string addresses)
        {
            Parse(addresses);
        }
     
        /// <summary>
        /// Windows Runtime needs one default when overloads have the same parameter count. This
        /// attribute makes the MailAddress2 overload that default over Add(string).
        /// </summary>
        [Windows.Foundation.Metadata.DefaultOverload]
        public void Add(MailAddress2 addr)
        {
            _AddrQueue.Add(addr);
        }

        public bool Remove(MailAddress2 item)
        {
            return _AddrQueue.Remove(item);
        }

        public void RemoveAt(int index)
        {
            _AddrQueue.RemoveAt(index);
        }

        public void Clear()
        {
            _AddrQueue.Clear();
        }

        public bool Contains(MailAddress2 item)
        {
            return _AddrQueue.Contains(item);
        }

        public void CopyTo(MailAddress2[] array, int arrayIndex)
        {
            _AddrQueue.CopyTo(array, arrayIndex);
        }

        public int IndexOf(MailAddress2 item)
        {
            return _AddrQueue.IndexOf(item);
        }

        /// <summary>
        /// Removes every entry whose domain equals the given one, ignoring case. After each removal
        /// the list shifts down, so the scan restarts at the same index. The outer loop stops when
        /// a pass finds no match.
        /// </summary>
        private void RemoveFromDomain(String domain)
        {
            bool bFound = true;
            int istart = 0;
            while (bFound)
            {
                bFound = false;
                int i = istart;
                while (i < _AddrQueue.Count)
                {
                    MailAddress2 addr = _AddrQueue[i];
                    if (String.Compare(domain, addr.GetAddressDomain(), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        istart = i;
                        _AddrQueue.RemoveAt(i);
                        bFound = true;
                        break;
                    }

                    i++;
                }
            }

        }

        public AddressCollection2[] SplitbyDomain()
        {
            List<AddressCollection2> queueArray = new List<AddressCollection2>();
            AddressCollection2 queueBackup = this.Copy();
            while (queueBackup.Count > 0)
            {
                AddressCollection2 queue2 = new AddressCollection2();
                MailAddress2 addrTmp = queueBackup[0];
                queue2.Add(addrTmp);
                queueBackup.RemoveAt(0);
                string domain = addrTmp.GetAddressDomain();
                // Only collects matches here, so the indexes stay valid. RemoveFromDomain then
                // deletes them from the backup, which makes the while loop shrink to zero.
                for(int i = 0; i<queueBackup.Count; i++)
                {
                    MailAddress2 addr = queueBackup[i];
                    if (String.Compare(domain, addr.GetAddressDomain(), StringComparison.OrdinalIgnoreCase) == 0)
                        queue2.Add(addr);
                }

                queueBackup.RemoveFromDomain(domain);

                queueArray.Add(queue2);
            }

            AddressCollection2[] exQueueArray = new AddressCollection2[queueArray.Count];
            
            for (int k=0; k< queueArray.Count; k++)
            {
                exQueueArray[k] = queueArray[k];
            }

            return exQueueArray;
        }

        private int Parse(string addresses)
        {
            int apos = 0;
            int epos = 0;
            string strAddr = "";
            char[] delimiters = m_strDelimiters.ToCharArray();
            char[] trimChars = "\"<> \t\r\n".ToCharArray();
            bool bSkip = false;
            int oldCount = _AddrQueue.Count;

            while (true)
            {
                // A null string throws here. An empty string finds no separator and adds nothing.
                epos = addresses.IndexOfAny(delimiters, epos);
                if (epos == -1)
                {
                    // last address
                    strAddr = addresses.Substring(apos);
                    strAddr = strAddr.Trim(trimChars);
                    if (strAddr.Length > 0)
                    {
                        _AddrQueue.Add(new MailAddress2(strAddr));
                    }

                    break;
                }

                char delimiter = addresses[epos];
                // Each quote flips quoted mode. An unclosed quote leaves it on, and everything
                // after it becomes one final address.
                if (delimiter == '\"')
                    bSkip = !bSkip;

                // The quote character itself also goes to the next search without ending the
                // piece.
                if (bSkip || delimiter == '\"')
                {
                    epos++;
                    continue;
                }

                // Takes the text between the piece start and the separator, not including the
                // separator.
                strAddr = addresses.Substring(apos, (epos - apos));
                strAddr = strAddr.Trim(trimChars);
                if (strAddr.Length > 0)
                {
                    _AddrQueue.Add(new MailAddress2(strAddr));
                }

                epos++;
                // The next piece begins just past the separator. Empty pieces, as in "a,,b", are
                // dropped by the length check.
                apos = epos;
            }

            return oldCount;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i=0; i< _AddrQueue.Count; i++)
            {
                MailAddress2 address = _AddrQueue[i];
                sb.Append(address.ToString());
                if (i < _AddrQueue.Count - 1)
                {
                    sb.Append(",");
                    sb.Append(MailConstants.CRLF);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Joins the entries from startIndex up to but not including endIndex. For example, (1, 3)
        /// gives entries 1 and 2. Indexes outside the list throw from the List indexer. If endIndex
        /// is not above startIndex, the result is empty.
        /// </summary>
        public string ToString(int startIndex, int endIndex)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = startIndex; i < endIndex; i++)
            {
                MailAddress2 address = _AddrQueue[i];
                sb.Append(address.ToString());
                if (i < endIndex - 1)
                {
                    sb.Append(",");
                    sb.Append(MailConstants.CRLF);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Same joining as ToString, but each address gives its own encoded form for the given
        /// transfer encoding and charset.
        /// </summary>
        public string ToEncodedString(TransferEncoding encodingType, String charset)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < _AddrQueue.Count; i++)
            {
                MailAddress2 address = _AddrQueue[i];
                sb.Append(address.ToEncodedString(encodingType, charset));
                if (i < _AddrQueue.Count - 1)
                {
                    sb.Append(",");
                    sb.Append(MailConstants.CRLF);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Fills a new collection with the result of MailAddress2.Copy for each entry, so the new
        /// list can be changed on its own.
        /// </summary>
        public AddressCollection2 Copy()
        {
            int num = this._AddrQueue.Count;
            AddressCollection2 theQueue = new AddressCollection2();
            for (int i = 0; i < num; i++)
            {
                MailAddress2 address = this._AddrQueue[i];
                theQueue.Add(address.Copy());
            }

            return theQueue;
        }

        public int Count
        {
            get{return _AddrQueue.Count;}
        }

        /// <summary>
        /// Unlike Copy, this appends the same instances. Count is read once, so passing this
        /// collection itself appends each entry exactly once.
        /// </summary>
        public void AddRange(AddressCollection2 colls)
        {
            int n = colls.Count;
            for (int i = 0; i < n; i++)
            {
                _AddrQueue.Add(colls[i]);
            }
        }

        public void Insert(int index, MailAddress2 item)
        {
            _AddrQueue.Insert(index, item);
        }

        public MailAddress2 this[int index]
        {

            get
            {
                return _AddrQueue[index];
            }
            set
            {
                _AddrQueue[index] = value;
            }
        }
    }
}

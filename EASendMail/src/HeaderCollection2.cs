using System;
using System.Collections.Generic;
using System.Text;

namespace EASendMail
{
    /// <summary>
    /// The class contains the header list which is used to store mail extra headers
    /// </summary>
    [Windows.Foundation.Metadata.MarshalingBehavior(Windows.Foundation.Metadata.MarshalingType.Agile)]
    [Windows.Foundation.Metadata.Threading(Windows.Foundation.Metadata.ThreadingModel.Both)]
    [Windows.Foundation.Metadata.Version(117964807u)]
    [Windows.Foundation.Metadata.Activatable(117964807u)]
    public sealed class HeaderCollection2 : IList<HeaderItem2>, ICollection<HeaderItem2>, IEnumerable<HeaderItem2>, System.Collections.IEnumerable, IHeaderCollection
    {
        private List<HeaderItem2> innerList = new List<HeaderItem2>();

        #region constructor function

        /// <summary>
        ///  Initializes a new instance of the HeaderCollection2 class.
        /// </summary>
        public HeaderCollection2()
        {
        }
        #endregion

        #region public function

        /// <summary>
        /// Adds a MIME header with specified key and value to the header collection.
        /// </summary>
        /// <param name="keyvalue">The extra MIME header content, one header one line, see MIME RFC 5322.</param>
        public void Add(string keyvalue)
        {
            HeaderItem2 item = new HeaderItem2(keyvalue);
            innerList.Add(item);
        }

        /// <summary>
        /// Adds a MIME header with specified header key and header value to the header collection.
        /// </summary>
        /// <param name="headerKey">The key name of MIME header.</param>
        /// <param name="headerValue">The value of MIME header.</param>
        public void Add(string headerKey, string headerValue)
        {
            HeaderItem2 item = new HeaderItem2(headerKey, headerValue);
            innerList.Add(item);
        }

        /// <summary>
        /// Adds a MIME header with specified HeaderItem2 instance.
        /// </summary>
        /// <param name="item">The HeaderItem2 instance represents one MIME header.</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public void Add(HeaderItem2 item)
        {
            innerList.Add(item);
        }

        /// <summary>
        ///  Gets number of mail extra headers.
        /// </summary>
        public int Count
        {
            get { return innerList.Count; }
        }

        /// <summary>
        /// Clears all MIME headers.
        /// </summary>
        public void Clear()
        {
            innerList.Clear();
        }

        /// <summary>
        /// Gets the HeaderItem2 at the specified index.
        /// </summary>
        /// <param name="index">OA zero-based index of the HeaderItem2 to get.</param>
        public HeaderItem2 this[int index]
        {
            get
            {
                return innerList[index];
            }
            set
            {
                innerList[index] = value;
            }
        }

        public IEnumerator<HeaderItem2> GetEnumerator()
        {
            return (IEnumerator<HeaderItem2>)innerList.GetEnumerator();
        }


        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Insert(int index, HeaderItem2 item)
        {
            innerList.Insert(index, item);
        }

        /// <summary>
        /// Removes the HeaderItem2 at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the HeaderItem2 to remove.</param>
        public void RemoveAt(int index)
        {
            innerList.RemoveAt(index);
        }

        /// <summary>
        /// Removes the specified HeaderItem2.
        /// </summary>
        /// <param name="item">The HeaderItem2 to remove.</param>
        public bool Remove(HeaderItem2 item)
        {
            return innerList.Remove(item);
        }

        /// <summary>
        /// Determines whether a specified HeaderItem2 is in the collection.
        /// </summary>
        /// <param name="item">The HeaderItem2 to locate.</param>
        /// <returns>true if HeaderItem2 is found in the collection; otherwise, false.</returns>
        public bool Contains(HeaderItem2 item)
        {
            return innerList.Contains(item);
        }

        /// <summary>
        /// Copies the entire collection to a compatible one-dimensional HeaderItem2 array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">One-dimensional HeaderItem2 array that is the destination of the elements copied from HeaderCollection2. The HeaderItem2 array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(HeaderItem2[] array, int arrayIndex)
        {
            innerList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Determines the index of a specific item in the collection.
        /// </summary>
        /// <param name="item">The HeaderItem2 to locate in the collection.</param>
        /// <returns>The index of item if found in the collection; otherwise, -1.</returns>
        public int IndexOf(HeaderItem2 item)
        {
            return innerList.IndexOf(item);
        }

        /// <summary>
        /// Gets string presents the HeaderCollection2 instance.
        /// </summary>
        /// <returns>Each header in one line with a line breaker.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < innerList.Count; i++)
            {
                // A header is written only when its value is non-empty or ShowAnyway is set, so an
                // empty-valued header is silently dropped from the output unless that flag is on.
                if ((innerList[i].HeaderValue.Length > 0) || innerList[i].ShowAnyway != false)
                {
                    sb.Append(innerList[i].ToString());
                    sb.Append(MailConstants.CRLF);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets string presents the HeaderCollection2 instance.
        /// </summary>
        /// <param name="startIndex">the start index of the header collection</param>
        /// <param name="endIndex">the end index of the header collection</param>
        /// <returns>string contains all headers form start index to end index</returns>
        public string ToString(int startIndex, int endIndex)
        {
            StringBuilder sb = new StringBuilder();
            // endIndex is exclusive and both bounds go straight to the list indexer, so they must
            // satisfy 0 <= startIndex <= endIndex <= Count; for example (0, Count) yields the same
            // text as ToString().
            for (int i = startIndex; i < endIndex; i++)
            {
                HeaderItem2 item = innerList[i];
                // Same visibility rule as ToString(): empty values are skipped unless ShowAnyway
                // is set.
                if ((item.HeaderValue.Length > 0) || item.ShowAnyway != false)
                {
                    sb.Append(item.ToString());
                    sb.Append(MailConstants.CRLF);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public HeaderCollection2 Copy()
        {
            // Each item is copied through HeaderItem2.Copy, so editing a header value in the copy
            // does not change this collection.
            int count = innerList.Count;
            HeaderCollection2 col = new HeaderCollection2();
            for (int i = 0; i < count; i++)
            {
                HeaderItem2 item = innerList[i];
                col.Add(item.Copy());
            }
            return col;
        }


        /// <summary>
        /// Replaces a specified MIME header with header key and header value.
        /// </summary>
        /// <param name="item">The HeaderItem2 which contains the header key and the new header value.</param>
        [Windows.Foundation.Metadata.DefaultOverload]
        public void ReplaceHeader(HeaderItem2 item)
        {
            // Only the first header whose key matches, ignoring case, is changed; later duplicates
            // keep their old values, and the header is added when no key matches.
            for (int i = 0; i < innerList.Count; i++)
            {
                HeaderItem2 existing = innerList[i];
                // Matching uses ordinal ignore-case comparison, so "subject" and "Subject" name
                // the same header.
                if (string.Compare(item.HeaderKey, existing.HeaderKey, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    existing.HeaderValue = item.HeaderValue;
                    return;
                }
            }
            Add(item);
        }

        /// <summary>
        /// Replaces a specified MIME header with header key and header value.
        /// </summary>
        /// <param name="headerKey">The key name of MIME header.</param>
        /// <param name="headerValue">The value of MIME header.</param>
        public void ReplaceHeader(string headerKey, string headerValue)
        {
            // Same first-match rule: later duplicates are left alone and a missing key is
            // added.
            for (int i = 0; i < innerList.Count; i++)
            {
                HeaderItem2 existing = innerList[i];
                if (string.Compare(existing.HeaderKey, headerKey, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    existing.HeaderValue = headerValue;
                    return;
                }
            }
            Add(new HeaderItem2(headerKey, headerValue));
        }

        /// <summary>
        /// Replaces a specified MIME header with a header key and header value.
        /// </summary>
        /// <param name="keyvalue">The header string which contains a header key and header value, separated by the first ":"</param>
        public void ReplaceHeader(string keyvalue)
        {
            // The string is parsed before the search, so a value without ":" throws even when the
            // collection is empty.
            HeaderItem2 item = new HeaderItem2(keyvalue);

            for (int i = 0; i < innerList.Count; i++)
            {
                HeaderItem2 existing = innerList[i];
                if (string.Compare(item.HeaderKey, existing.HeaderKey, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    existing.HeaderValue = item.HeaderValue;
                    return;
                }
            }
            Add(item);
        }

        /// <summary>
        /// Search the index via the header key in the header collection.
        /// </summary>
        /// <param name="headerKey">The key name of MIME header.</param>
        /// <returns>The zero-based index of the first occurrence of header key.</returns>
        public int SearchKey(string headerKey)
        {
            // -1 means no header has this key; the search stops at the first ignore-case match.
            int ret = -1;
            int size = innerList.Count;
            for (int i = 0; i < size; i++)
            {
                HeaderItem2 item = innerList[i];
                if (string.Compare(item.HeaderKey, headerKey, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    ret = i;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Removes the first occurrence of a HeaderItem2 with specified header key.
        /// </summary>
        /// <param name="headerKey">The key name of MIME header.</param>
        public void RemoveKey(string headerKey)
        {
            // Removes one header only; call repeatedly to remove every duplicate with the same
            // key.
            int nIndex = this.SearchKey(headerKey);
            if (nIndex != -1)
            {
                innerList.RemoveAt(nIndex);
            }
        }

        /// <summary>
        /// Gets the header value via the header key.
        /// </summary>
        /// <param name="headerKey">The key name of MIME header.</param>
        public string GetValueOfKey(string headerKey)
        {
            // An empty string is returned both for a missing key and for a header whose value is
            // empty, so callers cannot tell the two apart from the result alone.
            string ret = "";
            int nIndex = this.SearchKey(headerKey);
            if (nIndex != -1)
            {
                ret = innerList[nIndex].HeaderValue;
            }

            return ret;
        }

        #endregion
    }
}

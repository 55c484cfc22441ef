/*
 * Reads values out of JSON text by scanning characters instead of building an object tree.
 * FindEndPos and FindBlockEndPos skip over quoted strings and nested brackets, so ParseArray and
 * SearchJsonKey can split text only at top-level commas. GetJsonValue follows a colon-separated
 * key path by calling SearchJsonKey once per segment, each time on the value text found before.
 * The typed getters return empty, 0 or false when no key matches. DecodeJwtPlayload
 * base64url-decodes the middle segment of a JWT.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EASendMail
{
    internal sealed class JsonParser : SimpleJsonParserBase
    {
        /// <summary>
        /// Returns each top-level array element as raw text, with quotes kept on strings and nested
        /// objects kept whole. Example: ["messages","mail"] gives "\"messages\"" and "\"mail\"".
        /// Blank text or a bare [] gives an empty array.
        /// </summary>
        public static string[] ParseArray(string s)
        {
            // sample: {"value":["messages","mail"]}
            while (true)
            {
                // trim \r\n\t space
                int currlen = s.Length;
                // Trim already removes every leading and trailing whitespace character, so the
                // loop ends on its second pass.
                s = s.Trim(new char[] { '\r', '\n', '\t', ' ' });

                if (currlen == s.Length)
                    break;
            }

            if (s.Length == 0) return new string[0];

            // At most one opening and one closing bracket are removed, so inner brackets survive.
            if (s[0] == '[')
                s = s.Substring(1);

            if (s.Length == 0) return new string[0];

            if (s[s.Length - 1] == ']')
                s = s.Substring(0, s.Length - 1);

            char[] sep = { '\"', '[', '{', ',' };
            int start = 0;

            List<string> items = new List<string>();

            int pos = 0;
            // start marks the beginning of the current element. pos moves past strings and blocks,
            // so only a comma outside them reaches the default case.
            while ((pos = s.IndexOfAny(sep, pos)) != -1)
            {
                Char ch = s[pos];

                pos++;

                string sub;
                switch (ch)
                {
                    case '"':
                        // Jumps to just past the closing quote, so commas inside the string are
                        // ignored. An unterminated string ends the scan.
                        pos = FindEndPos(ref s, pos);
                        if (pos == -1) goto exit_while;
                        break;
                    case '{':
                        // Jumps to just past the matching brace or bracket. An unbalanced block
                        // ends the scan, and the rest becomes the tail.
                        pos = FindBlockEndPos(ref s, '{', '}', pos);
                        if (pos == -1) goto exit_while;
                        break;
                    case '[':
                        pos = FindBlockEndPos(ref s, '[', ']', pos);
                        if (pos == -1) goto exit_while;
                        break;
                    default:                        
                        // The element runs from start through the comma. The trailing comma is cut
                        // off after trimming, and a blank element is skipped.
                        sub = s.Substring(start, pos - start);
                        sub = sub.Trim(new char[] { '\r', '\n', '\t', ' ' });
                        if (sub.Length > 0)
                        {
                            if (sub[sub.Length - 1] == ',')
                                sub = sub.Substring(0, sub.Length - 1);

                            items.Add(sub);
                        }

                        start = pos;
                        break;
                }
            }

        exit_while:

            string tail = s.Substring(start);
            tail = tail.Trim(new char[] { '\r', '\n', '\t', ' ' });
            if (tail.Length > 0)
            {
                if (tail[tail.Length - 1] == ',')
                    tail = tail.Substring(0, tail.Length - 1);

                items.Add(tail);
            }

            string[] subitems = new string[items.Count];
            for (int j = 0; j < items.Count; j++)
            {
                subitems[j] = items[j];
            }

            return subitems;
        }

        /// <summary>
        /// Gives 0 both for a missing key and for a value that is not an integer, such as a quoted
        /// number or a fractional one. Callers cannot tell these cases apart from a real zero.
        /// </summary>
        public static int GetJsonInt(string rawJson, string key)
        {
            String value = GetJsonValue(rawJson, key);
            int nVal;
            if (Int32.TryParse(value, out nVal))
                return nVal;

            return 0;
        }

        public static string GetJsonString(string rawJson, string key)
        {
            // Removes all double quotes at both ends of the raw value, then resolves escape
            // sequences in it.
            return FormatJsonValue(GetJsonValue(rawJson, key).Trim(new char[] { '\"' }));
        }

        public static bool GetJsonBool(string rawJson, string key)
        {
            // True only when the value, with quotes removed, is "true" in any letter case. A
            // missing key gives false.
            return (string.Compare(GetJsonValue(rawJson, key).Trim(new char[] { '\"' }), "true", true) == 0);
        }

        /// <summary>
        /// The key may be a path such as "a:b". Each segment is looked up in the value text of the
        /// one before. Example: {"a":{"b":5}} with "a:b" finds {"b":5} for "a", then "5" for "b".
        /// An empty segment, or a segment with no match, gives an empty string.
        /// </summary>
        public static string GetJsonValue(string s, string key)
        {
            // sample: {"value":[{"Id":"A...SDAAA=", "MimeContent":{}}]
            // sample-2: {"value":[{
            //                      "Id":"A...SDAAA=",
            //                      "MimeContent":{"IsCompleted":true}}]

            int keyPos = 0;
            int pos;
            while ((pos = key.IndexOf(":", keyPos)) != -1)
            {
                string val = key.Substring(keyPos, pos - keyPos);
                val = val.Trim(new char[] { ' ', '\t', '\r', '\n', ':' });
                if (val.Length == 0)
                    return "";

                bool IsGood = false;
                string matchedVal = SearchJsonKey(s, val, ref IsGood).Trim(new char[] { ' ', '\t', '\r', '\n' });
                // SearchJsonKey returns "" whenever IsGood is false, so a failed middle segment
                // gives "".
                if (!IsGood)
                    return matchedVal;

                s = matchedVal;
                pos++;
                // A key ending in a colon, such as "a:", ends here with the value of "a" already
                // in s, and the final lookup is skipped.
                if (pos >= key.Length)
                {
                    keyPos = -1;
                    break;
                }
                else
                    keyPos = pos;
            }
            
            // The final segment is the text after the last colon, or the whole key when it has no
            // colon.
            if (keyPos != -1)
            {
                string val = key.Substring(keyPos);
                val = val.Trim(new char[] { ' ', '\t', '\r', '\n', ':' });
                if (val.Length == 0)
                    return "";

                bool IsGood = false;
                return SearchJsonKey(s, val, ref IsGood).Trim(new char[] { ' ', '\t', '\r', '\n' });
            }
           
            return "";
        }

        public static string DecodeJwtPlayload(string input)
        {
            // A JWT is composed of a header, payload and signature separated by a period.
            // Example: [HEADER BASE64].[PAYLOAD BASE64].[SIGNATURE BASE64] 
            String result = String.Empty;
            int start = 0;
            int end;
            // i counts the periods found. When i is 1, the text between the first and second
            // period is the payload. A token with fewer than two periods leaves the result empty.
            for (int i = 0; (end = input.IndexOf('.', start)) != -1; i++)
            {
                if (i == 1)
                {
                    string segment = input.Substring(start, end - start);
                    try
                    {
                        var bytes = Base64UrlDecode(segment);
                        result = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                    }
                    catch { }

                    break;
                }

                start = end + 1;
            }

            return result;
        }

        /// <summary>
        /// Turns the URL-safe alphabet back into standard base64 and restores padding, which
        /// Convert.FromBase64String requires.
        /// </summary>
        private static byte[] Base64UrlDecode(string input)
        {
            string output = input;
            output = output.Replace('-', '+'); // 62nd char of encoding
            output = output.Replace('_', '/'); // 63rd char of encoding
            // Base64 text must be a multiple of four characters long. A length of 10 leaves 2, so
            // "==" brings it to 12. A remainder of 1 cannot come from valid data.
            switch (output.Length % 4) // Pad with trailing '='s
            {
                case 0: break; // No pad chars in this case
                case 2: output += "=="; break; // Two pad chars
                case 3: output += "="; break; // One pad char
                default: throw new Exception("Illegal base64url string!");
            }
            return Convert.FromBase64String(output);
        }

        /// <summary>
        /// Looks through the top-level members of one object and returns the raw value text of the
        /// first member whose name matches key, ignoring case. IsGood separates a found empty value
        /// from a missing key, since both return "".
        /// </summary>
        private static string SearchJsonKey(string s, string key, ref bool IsGood)
        {
            IsGood = false;
            while (true)
            {
                int currlen = s.Length;
                s = s.Trim(new char[] { '\r', '\n', '\t', ' ' });
                if (currlen == s.Length)
                    break;
            }

            if (s.Length == 0)
                return "";
            
            // Text that does not start with a brace is still split at commas, so this also works
            // on a bare list of members.
            if (s[0] == '{')
                s = s.Substring(1);
         
            if (s.Length == 0)
                return "";

            // Only the outer braces are stripped. Nested objects stay whole and are skipped by
            // FindBlockEndPos.
            if (s[s.Length - 1] == '}')
                s = s.Substring(0, s.Length - 1);

            char[] sep = { '\"', '[', '{', ',' };
            List<string> items = new List<string>();

            int start = 0;
            int pos = 0;

            // Same element scan as ParseArray, but each finished element is split into name and
            // value and checked at once, so the first match wins.
            while ((pos = s.IndexOfAny(sep, pos)) != -1)
            {
                Char ch = s[pos];

                pos++;

                string sub;
                string name;
                string value;

                switch (ch)
                {
                    case '"':
                        pos = FindEndPos(ref s, pos);
                        if (pos == -1) goto exit_while;
                        break;
                    case '{':
                        pos = FindBlockEndPos(ref s, '{', '}', pos);
                        if (pos == -1) goto exit_while;
                        break;
                    case '[':
                        pos = FindBlockEndPos(ref s, '[', ']', pos);
                        if (pos == -1) goto exit_while;
                        break;                        
                    default:                        
                        // sub runs from start through the comma, is trimmed, and loses its
                        // trailing comma before ParseNameValue looks at it.
                        sub = s.Substring(start, pos - start);
                        sub = sub.Trim(new char[] { '\r', '\n', '\t', ' ' });
                        if (sub.Length > 0)
                        {
                            if (sub[sub.Length - 1] == ',')
                                sub = sub.Substring(0, sub.Length - 1);
                        }

                        start = pos;
                                                         
                        name = "";
                        value = "";
                        if (ParseNameValue(sub, ref name, ref value))
                        {
                            if (string.Compare(name, key, true) == 0)
                            {
                                IsGood = true;
                                return value;
                            }
                        }
                        
                        break;
                }
            }

        exit_while:

            string tail = s.Substring(start);
            tail = tail.Trim(new char[] { '\r', '\n', '\t', ' ' });
            if (tail.Length > 0)
            {
                if (tail[tail.Length - 1] == ',')
                    tail = tail.Substring(0, tail.Length - 1);
            }

            string tailName = "";
            string tailValue = "";

            if (ParseNameValue(tail, ref tailName, ref tailValue))
            {
                if (string.Compare(tailName, key, true) == 0)
                {
                    IsGood = true;
                    return tailValue;
                }
            }

            return "";
        }

        /// <summary>
        /// Splits "name": value at the first colon outside a quoted string, so colons inside the
        /// name are skipped. The name loses its quotes, tabs and spaces at both ends. The value is
        /// everything after the colon, untrimmed. Returns false for empty text, no colon, or an
        /// unterminated quote.
        /// </summary>
        private static bool ParseNameValue(string s, ref string name, ref string value)
        {
            if (s.Length == 0)
                return false;

            int pos = 0;
            char[] sep = { '\"', ':' };
            while ((pos = s.IndexOfAny(sep, pos)) != -1)
            {
                Char ch = s[pos];
                if (ch == '\"')
                {
                    pos++;
                    pos = FindEndPos(ref s, pos);
                    if (pos == -1)
                        return false;
                }
                else
                {
                    // Example: "Id": "x:y" gives the name Id and the value  "x:y", because the
                    // colon inside the value is never reached.
                    name = s.Substring(0, pos);
                    name = name.Trim(new char[] { '\"', '\t', ' ' });

                    value = s.Substring(pos + 1);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// pos must point just after an opening beginTag. Returns the index just after its matching
        /// endTag, or -1 if unbalanced. Strings are skipped, so brackets inside quotes do not
        /// count. Only the given bracket type is tracked, and other types inside are passed over.
        /// </summary>
        private static int FindBlockEndPos(ref string s, char beginTag, char endTag, int pos)
        {
            // "rec": { "props": { "log": { "output": "console" } } }
            // get rec' value pair
            char[] sep = { beginTag, endTag, '\"' };
            while ((pos = s.IndexOfAny(sep, pos)) != -1)
            {
                Char ch = s[pos];
                pos++;
                if (ch == endTag)
                    return pos;
                else if (ch == '\"')
                {
                    pos = FindEndPos(ref s, pos);
                    if (pos == -1)
                        break;
                }
                else
                { 
                    // skip the nested block
                    pos = FindBlockEndPos(ref s, beginTag, endTag, pos);
                    if (pos == -1)
                        break;
                }
            }

            return -1;
        }

        /// <summary>
        /// pos must point just after an opening quote. Returns the index just after the closing
        /// quote, or -1 if there is none. Example: a\"b" from 0 skips the escaped quote and returns
        /// 5.
        /// </summary>
        private static int FindEndPos(ref string s, int pos)
        {
            char[] sep = { '\\', '\"' };
            while ((pos = s.IndexOfAny(sep, pos)) != -1)
            {
                char ch = s[pos];
                pos++;
                if (ch == '\"')
                    return pos;

                // skip the escaped character
                if (pos < s.Length && (s[pos] == '\"' || s[pos] == '\\'))
                    pos++;
            }

            return -1;
        }

        /// <summary>Resolves the escapes of a JSON string value.</summary>
        private static string FormatJsonValue(string value)
        {
            // Each match is a backslash followed by either u and four hex digits, or one other
            // character. The replacement for it comes from the switch below.
            return System.Text.RegularExpressions.Regex.Replace(value, @"\\(u[0-9a-fA-F]{4}|.)", m =>
            {
                string e = m.Groups[1].Value;
                switch (e[0])
                {
                    // Four hex digits become one UTF-16 code unit. For example, 0041 gives A.
                    case 'u': return ((char)Convert.ToInt32(e.Substring(1), 16)).ToString();
                    case 'b': return "\b";
                    case 'f': return "\f";
                    case 'n': return "\n";
                    case 'r': return "\r";
                    case 't': return "\t";
                    // Any other escaped character stands for itself, so \" gives a quote, \\ a
                    // backslash and \/ a slash.
                    default: return e;
                }
            });
        }
    }
}

/*
 * Declares the static interface exclusive to JsonParser, so its members appear as static
 * JsonParser methods. Four of them take JSON text and a key and return a bool, an int or a string.
 * DecodeJwtPlayload takes one input string and returns a string, and ParseArray turns one string
 * into a string array.
 */
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml.Interop;

namespace EASendMail
{
    [global::Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    [global::Windows.Foundation.Metadata.GuidAttribute(2819233262u, 8994, 21536, 125, 173,
    213, 170, 43, 35, 114, 209)]
    [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(JsonParser))]
    internal interface ISimpleJsonParserStatic
    {
        string DecodeJwtPlayload([global::System.Runtime.InteropServices.In] string input);
        bool GetJsonBool([global::System.Runtime.InteropServices.In] string rawJson,
        [global::System.Runtime.InteropServices.In] string key);
        int GetJsonInt([global::System.Runtime.InteropServices.In] string rawJson,
        [global::System.Runtime.InteropServices.In] string key);
        string GetJsonString([global::System.Runtime.InteropServices.In] string rawJson,
        [global::System.Runtime.InteropServices.In] string key);
        string GetJsonValue([global::System.Runtime.InteropServices.In] string s,
        [global::System.Runtime.InteropServices.In] string key);
        string[] ParseArray([global::System.Runtime.InteropServices.In] string s);
    }
}

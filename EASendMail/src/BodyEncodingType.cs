/*
 * Internal enumeration of three body encoding kinds, numbered zero to two.
 */
namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    internal enum BodyEncodingType : int
    {
        EncodingText = 0,
        EncodingBinary = 1,
        EncodingHeader = 2,
    }
}

/*
 * Sending protocols with fixed values; SMTP is zero, so it is the default value.
 */
namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    public enum ProtocolType : int
    {
        SMTP = 0,
        ExchangeEWS = 1,
        ExchangeWebDav = 2,
        GmailApi = 3,
    }
}

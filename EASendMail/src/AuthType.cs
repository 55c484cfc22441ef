/*
 * Lists the authentication methods as fixed integers; AuthAuto is zero, so it is the default
 * value.
 */
namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    public enum AuthType : int
    {
        AuthAuto = 0,
        AuthLogin = 1,
        AuthPlain = 2,
        AuthCRAM5 = 3,
        AuthNTLM = 4,
        AuthMSN = 5,
        XOAUTH2 = 6,
    }
}

/*
 * Proxy kinds; Socks4 is zero, so an unset value of this type means Socks4.
 */
namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    public enum ProxyType : int
    {
        Socks4 = 0,
        Socks5 = 1,
        Http = 2,
    }
}

/*
 * Lists the connection security modes as fixed integers; ConnectNormal is zero, so it is the
 * default value of the type.
 */
namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    public enum ConnectionType : int
    {
        ConnectNormal = 0,
        ConnectSSLAuto = 1,
        ConnectSTARTTLS = 2,
        ConnectDirectSSL = 3,
        ConnectTryTLS = 4,
    }
}

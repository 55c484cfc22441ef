namespace EASendMail
{
    // The base classes and interfaces that the projected classes name. Nothing calls a member
    // through them, so they carry none.
    public class MailClientBase { }
    public class MailComponentBase { }
    public class ServerProfileBase { }
    public class HeaderItemBase { }
    public class CertificateBase { }
    public class StatusBase { }
    public class ProgressReport { }
    public class RecipientReportBase { }
    internal class SimpleJsonParserBase { }
    internal interface IMailAddress { }
    internal interface IAddressCollection { }
    internal interface IHeaderCollection { }
    internal interface IAttachmentOperations { }
    internal interface IPartContainer { }
}

namespace EASendMail
{
    [Windows.Foundation.Metadata.VersionAttribute(117964807u)]
    internal enum MailPriority : int
    {
        Normal = 0,
        High = 1,
        Low = 2,
    }
}

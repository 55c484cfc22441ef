using System;
using EASendMail;

/// <summary>
/// Sends one message through the SMTP server at the host and port given:
/// Example.exe licence-code host port from to subject body [user password]
/// </summary>
internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length != 7 && args.Length != 9)
        {
            Console.Error.WriteLine("usage: Example.exe licence-code host port from to subject body [user password]");
            return 2;
        }

        MailMessage mail;
        try
        {
            mail = new MailMessage(args[0]);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("The licence code was refused: " + e.Message);
            return 1;
        }
        mail.From = new MailAddress2(args[3]);
        mail.To = new AddressCollection2(args[4]);
        mail.Subject = args[5];
        mail.TextBody = args[6];

        // STARTTLS when the server offers it, a plain connection otherwise.
        var server = new ServerProfile(args[1], int.Parse(args[2])) { ConnectType = ConnectionType.ConnectTryTLS };
        if (args.Length == 9)
        {
            server.User = args[7];
            server.Password = args[8];
        }

        var client = new SmtpTransport();
        try
        {
            client.SendMailAsync(server, mail).AsTask().Wait();
            Console.WriteLine(client.SmtpConversation);
            Console.WriteLine("Sent.");
            return 0;
        }
        catch (AggregateException e)
        {
            Console.WriteLine(client.SmtpConversation);
            Console.Error.WriteLine("Sending failed: " + e.InnerException.Message);
            return 1;
        }
    }
}

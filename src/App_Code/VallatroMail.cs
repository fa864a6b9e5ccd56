/*
 * Sends one HTML email through the SMTP server named in the MailServer app setting, from the
 * MailAddress setting. Callers set to, subject and body through write-only properties, then call
 * mailStart, which sends synchronously and returns true; send failures surface as exceptions, not
 * false.
 */
using System.Configuration;
using System.Net.Mail;
using System.Web;
using System.Data.SqlClient;
public class VallatroMail
{
    public VallatroMail()
    { }
    string mailServer = ConfigurationManager.AppSettings["MailServer"].ToString();
    string mailName = ConfigurationManager.AppSettings["MailAddress"].ToString();
    private string recipients;
    private string MailSubject;
    private string Mailbody;
    public string body
    {
        set { Mailbody = value; }
    }
    public string subject
    {
        set { MailSubject = value; }
    }
    public string to
    {
        set { recipients = value; }
    }
    public bool mailStart()
    {
        SmtpClient client = new SmtpClient(mailServer);
        // The string overload of MailMessage accepts several recipients separated by commas.
        MailMessage message = new MailMessage(mailName, recipients);
        message.Body = Mailbody;
        message.Subject = MailSubject;
        message.IsBodyHtml = true;
        client.Send(message);
        return true;
    }
}

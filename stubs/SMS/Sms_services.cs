// Stand-in for the SMS gateway's web service: each message becomes one line of outbox.txt in the data folder.
using System;
using System.IO;
using System.Web.Services;

[WebService(Namespace = "http://tempuri.org/")]
public class Sms_services : WebService
{
    [WebMethod]
    public string SendTextSMS(string user, string password, string mobile, string message, string senderId)
    {
        File.AppendAllText(Path.Combine(Host.Data, "outbox.txt"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} to {mobile} from {senderId}: {message}\n");
        return "Message queued for " + mobile;
    }
}

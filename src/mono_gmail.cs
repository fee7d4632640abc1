/*
 * Sends the text from ReportBug's input field as an email through an SMTP server, using the host
 * and port fields, which the Inspector can override. Send is synchronous, so the caller waits
 * until the server answers or the call throws.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class mono_gmail : MonoBehaviour
{



    public static mono_gmail instance;
    public string smtpHost = "smtp.gmail.com";
    public int smtpPort = 587;

    private void Awake()
    {
        if (instance != null) { Debug.Log("More than one instance of mono_gmail found!"); }
        instance = this;
    }


    public void SendEmail()
    {
        using MailMessage mail = new MailMessage();

        mail.From = new MailAddress("bugreports@mail.example");
        mail.To.Add("bugreports@mail.example");
        mail.Subject = "Bug Report";
        mail.Body = ReportBug.instance.inputfield.text;

        using SmtpClient smtpServer = new SmtpClient(smtpHost);
        smtpServer.Port = smtpPort;
        smtpServer.Credentials = new System.Net.NetworkCredential("bugreports@mail.example", "YOUR_SMTP_PASSWORD");
        smtpServer.EnableSsl = true;
        // This replaces a process-wide callback on every send; the new callback accepts a server
        // certificate only when there are no SSL policy errors.
        ServicePointManager.ServerCertificateValidationCallback = delegate (object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) { return sslPolicyErrors == SslPolicyErrors.None; };
        smtpServer.Send(mail);
    }
}

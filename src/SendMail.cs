/*
 * Shows an on-screen form for sender, password, recipient, subject and body. On Send, it opens a
 * mailto link built from the recipient, subject and body with the system's mail handler.
 */
using UnityEngine;
using System.Net.Mail;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
public class SendMail : MonoBehaviour
{
    private string mailFromAddress = string.Empty;
    private string password = string.Empty;
    private string mailToAddress = string.Empty;
    private string subject = string.Empty;
    private string bodyMail = string.Empty;

    /// <summary>
    /// Builds one message and sends it through Gmail's SMTP server on port 587 with SSL, logging in
    /// with the given credentials. SmtpClient.Send blocks until it finishes and throws on failure.
    /// </summary>
    private void Send(string fromMail, string toMail, string subject, string bodyMail, string userName, string password)
    {
        MailMessage mailMessage = new MailMessage();
        mailMessage.From = new MailAddress(fromMail);
        mailMessage.To.Add(toMail);
        mailMessage.Subject = subject;
        mailMessage.Body = bodyMail;

        SmtpClient smtp = new SmtpClient("smtp.gmail.com");
        smtp.Port = 587;

        NetworkCredential credential = new NetworkCredential(userName, password);
        smtp.Credentials = credential;
        smtp.EnableSsl = true;
        smtp.Send(mailMessage);
        print("send successfully");
    }

    /// <summary>
    /// OnGUI can run several times a frame. Each field returns its edited text, which is stored
    /// back so that typing persists.
    /// </summary>
    private void OnGUI()
    {
        GUILayout.Label("From: ");
        mailFromAddress = GUILayout.TextField(mailFromAddress);

        GUILayout.Label("Password: ");
        password = GUILayout.PasswordField(password, '*');

        GUILayout.Label("To: ");
        mailToAddress = GUILayout.TextField(mailToAddress);

        GUILayout.Label("Subject: ");
        subject = GUILayout.TextField(subject);

        GUILayout.Label("Body Mail: ");
        bodyMail = GUILayout.TextField(bodyMail);

        if (GUILayout.Button("Send"))
        {
            // Subject and body are escaped, so characters such as &, ? or # stay in their field.
            Application.OpenURL("mailto:" + mailToAddress + "?subject=" + System.Uri.EscapeDataString(subject) + "&body=" + System.Uri.EscapeDataString(bodyMail));
        }
    }
}

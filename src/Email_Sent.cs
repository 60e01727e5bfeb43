/*
 * Sends an HTML email through Gmail's SMTP server with SSL, signed in as the program's account
 * from Message_Page and shown under the given sender name. A blank recipient returns without
 * sending, and any failure is shown in a message box and swallowed, so callers get no exception.
 */
using System;
using System.Net;
using System.Net.Mail;

namespace RalnoRen
{
    class Email_Sent
    {
        //通过Gmail发送HTML邮件 没有邮箱的客人跳过 发送失败时提示并继续
        public static void SendMailUseZj(string Subject, string HtmlBody, string SenderName, string To)
        {
            if (string.IsNullOrWhiteSpace(To))
            {
                return;
            }

            try
            {
                using (MailMessage mail = new MailMessage())
                using (SmtpClient smtp = new SmtpClient("smtp.gmail.com", 587))
                {
                    mail.From = new MailAddress(Message_Page.EmailAccountInProgram, SenderName);
                    // To may hold several comma-separated addresses.
                    mail.To.Add(To);
                    mail.Subject = Subject;
                    mail.Body = HtmlBody;
                    mail.IsBodyHtml = true;

                    smtp.EnableSsl = true;
                    smtp.Credentials = new NetworkCredential(Message_Page.EmailAccountInProgram, Message_Page.EmailAccountInProgramPsw);
                    smtp.Send(mail);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }
    }
}

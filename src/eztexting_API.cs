/*
 * Sends one text message by posting the EzTexting login, phone number, subject and message as form
 * fields. The response body is ignored, so only a transport failure or HTTP error status, which
 * UploadValues throws as WebException, reaches the caller.
 */
using System.Collections.Specialized;
using System.Net;

namespace RalnoRen
{
    class eztexting_API
    {
        //通过EzTexting发送短信 出错时抛出异常
        public static void SentMessage(string Message, string PhoneNumber, string Subject)
        {
            NameValueCollection form = new NameValueCollection();
            form.Add("User", "YOUR_EZTEXTING_USER");
            form.Add("Password", "YOUR_EZTEXTING_PASSWORD");
            form.Add("PhoneNumbers[]", PhoneNumber);
            form.Add("Subject", Subject);
            form.Add("Message", Message);
            form.Add("MessageTypeID", "1");

            using (WebClient client = new WebClient())
            {
                client.UploadValues("https://app.eztexting.com/sending/messages?format=json", "POST", form);
            }
        }
    }
}

/*
 * Fetches Twilio messages sent from the logged-in account's number and flattens them into rows
 * with display-ready date and time strings, either all of them or only those of one local day.
 */
using Twilio;
using System.Collections.Generic;
namespace RalnoRen
{
    public class MessageListClass
    {
        public string From { get; set; }
        public string To { get; set; }
        public string Body { get; set; }
        public string DateSent { get; set; }
        public string TimeSent { get; set; }
        public string Status { get; set; }//New Sent

        /// <summary>
        /// Any Mode other than "All" is compared with DateSent.Date.ToString() in the current
        /// culture, so it must match that exact text, time part included.
        /// </summary>
        public static List<MessageListClass> GetMessageList(string Mode)
        {
            string AccountSid;
            string AuthToken; 
            TwilioRestClient client;



            AccountSid = "YOUR_TWILIO_ACCOUNT_SID";
            AuthToken = "YOUR_TWILIO_AUTH_TOKEN";
              client = new TwilioRestClient(AccountSid, AuthToken);

            var request = new MessageListRequest();
            // connector.LoginInfo must already hold the account row; its Number_On_Account is the
            // sender filter.
            request.From=connector.LoginInfo.Tables[0].Rows[0]["Number_On_Account"].ToString();

            //调用消息返回对象
            MessageResult result = client.ListMessages(request);
            //固定消息返回类型：
            List<MessageListClass> returnVar = new List<MessageListClass>();

            //所有消息格式的转换
            if (Mode == "All")
            {
                // Each DateSent is converted to local time before use, so shown and matched dates
                // are local, not UTC.
                foreach (var message in result.Messages)//<--api调用
                {
                    //调整时间
                    message.DateSent = message.DateSent.ToLocalTime();
                    returnVar.Add(new MessageListClass   //<--固定格式
                    {
                        From = message.From,
                        To = message.To,
                        Body = message.Body,
                        DateSent = message.DateSent.ToShortDateString(),//<--原数据包中DateTime格式转换 成XAML中Binding支持的date 和time
                        TimeSent = message.DateSent.ToLongTimeString(),
                        Status= message.Status

                    });
                }
            }
            else
            {
                //Mode格式 5/1/2016
                foreach (var message in result.Messages)//<--api调用
                {
                    //调整时间
                    message.DateSent = message.DateSent.ToLocalTime();
                    // The local date at midnight is compared, so every message of that day matches
                    // whatever its time.
                    if (Mode == message.DateSent.Date.ToString())
                    {

                        returnVar.Add(new MessageListClass   //<--固定格式
                        {
                            From = message.From,
                            To = message.To,
                            Body = message.Body,
                            DateSent = message.DateSent.ToShortDateString(),//<--原数据包中DateTime格式转换 成XAML中Binding支持的date 和time
                            TimeSent = message.DateSent.ToLongTimeString(),
                            Status = message.Status

                        });

                    }
                  
                }

            }
           

            //返回最后格式
            return returnVar;
        }
    }



}

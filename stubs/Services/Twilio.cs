// Stand-in that keeps the 4-style Twilio API that src/ calls (only Twilio 8 is served, whose API
// differs). Each call hands on to the served Twilio package, which does the REST work.
using System;
using System.Collections.Generic;
using System.Linq;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Rest.Api.V2010.Account.AvailablePhoneNumberCountry;
using Twilio.Types;

namespace Twilio
{
    public class Message
    {
        public string From { get; set; }
        public string To { get; set; }
        public string Body { get; set; }
        public string Status { get; set; }
        public DateTime DateSent { get; set; }
    }

    public class MessageListRequest
    {
        public string From { get; set; }
    }

    public class MessageResult
    {
        public List<Message> Messages { get; set; }
    }

    /// <summary>
    /// Failures throw here, since the Twilio 8 calls raise ApiException, whereas the 4-style client
    /// returned the result with its RestException property set instead of throwing.
    /// </summary>
    public class TwilioRestClient
    {
        private readonly global::Twilio.Clients.TwilioRestClient client;

        public TwilioRestClient(string accountSid, string authToken)
        {
            client = new global::Twilio.Clients.TwilioRestClient(accountSid, authToken);
        }

        public Message SendMessage(string from, string to, string body)
        {
            return SendMessage(from, to, body, null);
        }

        public Message SendMessage(string from, string to, string body, string[] mediaUrls)
        {
            MessageResource sent = MessageResource.Create(
                to: new PhoneNumber(to),
                from: new PhoneNumber(from),
                body: body,
                mediaUrl: mediaUrls == null ? null : mediaUrls.Select(url => new Uri(url)).ToList(),
                client: client);
            return ToMessage(sent);
        }

        public MessageResult ListMessages(MessageListRequest request)
        {
            IEnumerable<MessageResource> messages = MessageResource.Read(from: new PhoneNumber(request.From), client: client);
            return new MessageResult { Messages = messages.Select(ToMessage).ToList() };
        }

        public List<string> ListAvailableLocalNumbers(string areaCode)
        {
            return LocalResource.Read(pathCountryCode: "US", areaCode: int.Parse(areaCode), client: client)
                .Select(number => number.PhoneNumber.ToString()).ToList();
        }

        public string BuyPhoneNumber(string phoneNumber)
        {
            return IncomingPhoneNumberResource.Create(phoneNumber: new PhoneNumber(phoneNumber), client: client).PhoneNumber.ToString();
        }

        private static Message ToMessage(MessageResource message)
        {
            return new Message
            {
                From = message.From == null ? null : message.From.ToString(),
                To = message.To,
                Body = message.Body,
                Status = message.Status == null ? null : message.Status.ToString(),
                DateSent = message.DateSent.GetValueOrDefault().ToUniversalTime()
            };
        }
    }
}

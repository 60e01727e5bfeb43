// Stand-in for the old Stripe.net API that StripeAPI.cs calls (a billing service: not rebuilt).
// A created customer gets an Id; a charge or a subscription answers unpaid, with the error a
// declined card gives, unless StandIn.AnswersPaid is set, which only a test's own call does.
using System;

namespace Stripe
{
    public static class StandIn
    {
        public static bool AnswersPaid { get; set; }

        internal static void Pay()
        {
            if (!AnswersPaid)
            {
                throw new StripeException("Your card was declined.");
            }
        }
    }

    public class StripeException : Exception
    {
        public StripeException(string message) : base(message)
        {
        }
    }

    public class SourceCard
    {
        public string Number { get; set; }
        public string ExpirationYear { get; set; }
        public string ExpirationMonth { get; set; }
        public string AddressCountry { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressCity { get; set; }
        public string AddressState { get; set; }
        public string AddressZip { get; set; }
        public string Name { get; set; }
        public string Cvc { get; set; }
    }

    public class StripeCustomerCreateOptions
    {
        public string Email { get; set; }
        public string Description { get; set; }
        public SourceCard SourceCard { get; set; }
    }

    public class StripeCustomer
    {
        public string Id { get; set; }
    }

    public class StripeCustomerService
    {
        public StripeCustomerService(string apiKey)
        {
        }

        /// <summary>
        /// The API key and the options are ignored: each call gives a new random Id with no request
        /// and no card check, unlike Stripe, where creating a customer with a declined card fails.
        /// </summary>
        public StripeCustomer Create(StripeCustomerCreateOptions options)
        {
            return new StripeCustomer { Id = "cus_" + Guid.NewGuid().ToString("N") };
        }
    }

    public class StripeChargeCreateOptions
    {
        public int Amount { get; set; }
        public string Currency { get; set; }
        public string Description { get; set; }
        public string CustomerId { get; set; }
        public bool Capture { get; set; }
    }

    public class StripeCharge
    {
    }

    public class StripeChargeService
    {
        public StripeChargeService(string apiKey)
        {
        }

        public StripeCharge Create(StripeChargeCreateOptions options)
        {
            StandIn.Pay();
            return new StripeCharge();
        }
    }

    public class StripeSubscriptionService
    {
        public string ApiKey { get; set; }

        public void Create(string customerId, string planId)
        {
            StandIn.Pay();
        }
    }
}

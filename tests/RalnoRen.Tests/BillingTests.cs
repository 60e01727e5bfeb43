/*
 * Checks that StripeAPI's one-off charge and subscription both throw while StandIn.AnswersPaid is
 * false and both complete once it is true. The flag is static and shared by the whole process, so
 * the finally puts it back to false for every later test.
 */
using System;
using RalnoRen;
using Stripe;
using Xunit;

namespace RalnoRen.Tests
{
    public class BillingTests
    {
        [Fact]
        public void ChargeAndSubscriptionFailWhenTheCardIsRefusedAndPassWhenPaid()
        {
            StripeAPI api = new StripeAPI("sk_test");
            try
            {
                StandIn.AnswersPaid = false;
                // The amount argument is in cents, as Buy_Click's (int)(Price * 100) shows.
                Assert.ThrowsAny<Exception>(() => api.DoChargeNewCus("Owner", "4000000000000002", "123", 12, 2030, "1 Main St", "", "91776", "CA", "US", "Payment Online", "", "owner@shop.com", 3942, "Charged"));
                Assert.ThrowsAny<Exception>(() => api.NewSubCircle("Owner", "4000000000000002", "123", 12, 2030, "1 Main St", "", "91776", "CA", "US", "Payment Online", "", "owner@shop.com", 500, "Month5"));

                StandIn.AnswersPaid = true;
                api.DoChargeNewCus("Owner", "4242424242424242", "123", 12, 2030, "1 Main St", "", "91776", "CA", "US", "Payment Online", "", "owner@shop.com", 3942, "Charged");
                api.NewSubCircle("Owner", "4242424242424242", "123", 12, 2030, "1 Main St", "", "91776", "CA", "US", "Payment Online", "", "owner@shop.com", 500, "Month5");
            }
            finally
            {
                StandIn.AnswersPaid = false;
            }
        }
    }
}

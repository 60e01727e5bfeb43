/*
 * Runs each IsFormGood check on one accepted and one refused sample: an email, a phone number and
 * a zip code.
 */
using RalnoRen;
using Xunit;

namespace RalnoRen.Tests
{
    public class SignUpRulesTests
    {
        [Fact]
        public void FormChecksAcceptGoodValuesAndRefuseBadOnes()
        {
            Assert.True(IsFormGood.IsEmail("owner@shop.com"));
            Assert.False(IsFormGood.IsEmail("owner.shop.com"));
            Assert.True(IsFormGood.IsNumber("6265550123"));
            // The same digits with dashes must be refused.
            Assert.False(IsFormGood.IsNumber("626-555-0123"));
            Assert.True(IsFormGood.IsZip("91776"));
            // A four-digit zip must be refused.
            Assert.False(IsFormGood.IsZip("0177"));
        }
    }
}

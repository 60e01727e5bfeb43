/*
 * Checks that EncodingPsw.Encrypt hides a credit count and that Decrypt gives it back. It also
 * checks that decrypting, subtracting and re-encrypting yields the lowered count: 1000 − 2 − 3 =
 * 995.
 */
using RalnoRen;
using Xunit;

namespace RalnoRen.Tests
{
    public class CreditsTests
    {
        [Fact]
        public void CreditCountIsStoredEncryptedAndASpendReadsBackTheRest()
        {
            string stored = EncodingPsw.Encrypt("1000");
            Assert.DoesNotContain("1000", stored);
            Assert.Equal("1000", EncodingPsw.Decrypt(stored));

            // as DoSentMessage spends an MMS of two credits: decrypt, subtract, encrypt
            int newCount = int.Parse(EncodingPsw.Decrypt(stored)) - 2 - 3;
            stored = EncodingPsw.Encrypt(newCount.ToString());

            Assert.Equal(995, int.Parse(EncodingPsw.Decrypt(stored)));
        }
    }
}

/*
 * Runs clsFTP against a LoopbackFtpServer. One test uploads a few bytes, finds the same bytes
 * stored under the folder path and then deletes them. The other shows that a wrong password and a
 * missing file both make clsFTP throw and leave nothing stored.
 */
using System;
using System.IO;
using RalnoRen;
using Xunit;

namespace RalnoRen.Tests
{
    public class CouponFtpTests
    {
        private static clsFTP Connect(LoopbackFtpServer server, string password)
        {
            clsFTP objFTP = new clsFTP();
            objFTP.UserName = "ftp_user";
            objFTP.Password = password;
            objFTP.Uri = server.Folder("/coupons/uploadPic/");
            return objFTP;
        }

        [Fact]
        public void UploadPutsTheCouponOnTheServerAndDeleteRemovesIt()
        {
            string localFile = Path.GetTempFileName();
            byte[] coupon = { 0xFF, 0xD8, 0x00, 0x0D, 0x0A, 0x7F, 0xFF, 0xD9 };
            File.WriteAllBytes(localFile, coupon);
            using (LoopbackFtpServer server = new LoopbackFtpServer("ftp_user", "secret"))
            {
                clsFTP objFTP = Connect(server, "secret");

                objFTP.UploadFile(localFile, "20261213120000.jpg", true);
                // The server keys files by absolute path, so the key joins the folder from Connect
                // and the file name.
                Assert.Equal(coupon, server.Files["/coupons/uploadPic/20261213120000.jpg"]);

                objFTP.DeleteFile("20261213120000.jpg");
                Assert.Empty(server.Files);
            }
            File.Delete(localFile);
        }

        [Fact]
        public void UploadAndDeleteThrowWhenTheServerRefuses()
        {
            string localFile = Path.GetTempFileName();
            using (LoopbackFtpServer server = new LoopbackFtpServer("ftp_user", "secret"))
            {
                // The server answers 530 to the wrong password, and FtpWebRequest turns that reply
                // into an exception.
                Assert.ThrowsAny<Exception>(() => Connect(server, "wrong").UploadFile(localFile, "a.jpg", true));
                Assert.ThrowsAny<Exception>(() => Connect(server, "secret").DeleteFile("missing.jpg"));
                Assert.Empty(server.Files);
            }
            File.Delete(localFile);
        }
    }
}

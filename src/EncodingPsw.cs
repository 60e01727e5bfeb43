/*
 * Encrypts and decrypts strings with AES, deriving key and IV through PBKDF2 from a fixed password
 * and salt, and carries ciphertext as Base64; Decrypt reverses Encrypt only because both derive
 * the same bytes in the same order.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace RalnoRen
{
    public static class EncodingPsw
    {
      
        public static string Encrypt(string input)
       {
           string user_salt="saltValue";
           string user_password = "pwdValue";
           byte[] arrpassword = Encoding.UTF8.GetBytes(input);
           byte[] arrsalt = Encoding.UTF8.GetBytes(user_salt);
           AesManaged aes = new AesManaged();
           Rfc2898DeriveBytes myderiver = new Rfc2898DeriveBytes(user_password, arrsalt);
           // For AesManaged these pick a 128-bit block and 256-bit key, so the key is 32 derived
           // bytes and the IV the next 16.
           aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
           aes.KeySize = aes.LegalKeySizes[0].MaxSize;
           aes.Key = myderiver.GetBytes(aes.KeySize / 8);
           // The IV comes from the same derivation stream after the key, so swapping these lines
           // only here breaks decryption.
           aes.IV = myderiver.GetBytes(aes.BlockSize / 8);
           ICryptoTransform ic = aes.CreateEncryptor();
           MemoryStream ms = new MemoryStream();
           CryptoStream cs = new CryptoStream(ms, ic, CryptoStreamMode.Write);
           cs.Write(arrpassword, 0, arrpassword.Length);
           cs.Close();
           return Convert.ToBase64String(ms.ToArray());
       }

        public static string Decrypt(string input)
       {
           string user_salt = "saltValue";
           string user_password = "pwdValue";
           // Invalid Base64 throws FormatException; wrong bytes usually fail the padding check
           // with a CryptographicException on Close.
           byte[] arrString = Convert.FromBase64String(input);
           byte[] arrSalt = Encoding.UTF8.GetBytes(user_salt);
           AesManaged aes = new AesManaged();
           Rfc2898DeriveBytes myderiver = new Rfc2898DeriveBytes(user_password, arrSalt);
           aes.BlockSize = aes.LegalBlockSizes[0].MaxSize;
           aes.KeySize = aes.LegalKeySizes[0].MaxSize;
           aes.Key = myderiver.GetBytes(aes.KeySize / 8);
           aes.IV = myderiver.GetBytes(aes.BlockSize / 8);
           ICryptoTransform ic = aes.CreateDecryptor();
           MemoryStream ms = new MemoryStream();
           CryptoStream cs = new CryptoStream(ms, ic, CryptoStreamMode.Write);
           cs.Write(arrString, 0, arrString.Length);
           cs.Close();
           byte[] arrback = ms.ToArray();
           return Encoding.UTF8.GetString(arrback, 0, arrback.Length);

       }
    }
}

/*
 * Encrypts a string with AES into Base64 text and reverses it. Both methods build the key and IV
 * from the UTF-8 bytes of the same two constants, so text decrypts only with the constants it was
 * encrypted with, and changing either makes existing ciphertext unreadable.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Data.Utility.Helpers
{
    public static class EncryptionHelper
    {
        private const string EncryptionKey = "YOUR_32_CHARACTER_ENCRYPTION_KEY"; // 32 characters
        private const string Salt = "YOUR_16_CHAR_IV_"; // 16 characters

        public static string Encrypt(string plainText)
        {
            byte[] encryptedBytes;

            using (Aes aesAlg = Aes.Create())
            {
                // The byte lengths must suit AES: 16, 24 or 32 bytes for the key and 16 for the
                // IV, or the setter throws.
                aesAlg.Key = Encoding.UTF8.GetBytes(EncryptionKey);
                aesAlg.IV = Encoding.UTF8.GetBytes(Salt);

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }
                        // The StreamWriter must be disposed before the buffer is read, because
                        // disposing flushes it and the CryptoStream, which writes the final padded
                        // block; reading earlier would miss that block.
                        encryptedBytes = msEncrypt.ToArray();
                    }
                }
            }

            return Convert.ToBase64String(encryptedBytes); // Converts the encrypted bytes to a base64 string
        }

        public static string Decrypt(string encryptedText)
        {
            // Throws FormatException on text that is not valid Base64. A wrong key or damaged data
            // surfaces as a CryptographicException while reading.
            byte[] cipherBytes = Convert.FromBase64String(encryptedText); // Converts base64 string back to byte array

            string decryptedText;

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Encoding.UTF8.GetBytes(EncryptionKey);
                aesAlg.IV = Encoding.UTF8.GetBytes(Salt);

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                using (MemoryStream msDecrypt = new MemoryStream(cipherBytes))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            decryptedText = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
            return decryptedText;
        }
    }
}

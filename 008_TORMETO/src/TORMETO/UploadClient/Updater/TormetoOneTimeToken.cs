/*
 * Builds a one-time token by taking an HMAC-SHA256, keyed by the Base64-decoded secret, over the
 * challenge key followed by the current UTC time to the second, and returning it as Base64.
 */
using TORMETO.BaseFramework;
using System;
using System.Security.Cryptography;
using System.Text;

namespace TORMETO.UploadClient.Updater
{
    internal class TormetoOneTimeToken
    {
        public static string GetToken(string secretKey, string challengeKey)
        {
            using var hmacsha256 = new HMACSHA256(Convert.FromBase64String(secretKey));

            string timestamp = DateTime.Now.ToUniversalTime().ToSeirekiString("yyyy/MM/dd HH:mm:ss");
            byte[] message = Encoding.UTF8.GetBytes($"{challengeKey}{timestamp}");
            // On little-endian machines the message bytes are reversed before hashing, so a
            // verifier has to build its bytes the same way.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(message);
            }

            return Convert.ToBase64String(hmacsha256.ComputeHash(message));
        }

    }
}

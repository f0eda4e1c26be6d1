/*
 * Hashes the UTF-8 bytes of a string with SHA-256 and returns the 32-byte digest as 64 lowercase
 * hex characters; null input throws ArgumentNullException.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Syrilix.Shared.Security
{
    public static class CryptoHelper
    {
        public static string ComputeSha256(string input)
        {
            ArgumentNullException.ThrowIfNull(input);

            using var sha256 = SHA256.Create();
            byte[] bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(input));
            var builder = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                // "x2" pads each byte to two lowercase digits, e.g. 10 becomes "0a".
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
    }
}

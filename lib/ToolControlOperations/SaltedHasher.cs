/*
 * Hashes the salt followed by the value with SHA-256 over UTF-8 bytes and returns 64 uppercase hex
 * characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ToolControlOperations
{
    public static class SaltedHasher
    {
        /// <summary>
        /// Hex SHA-256 of salt + value.
        /// </summary>
        public static string GetHash(string value, string salt)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(salt + value)));
        }
    }
}

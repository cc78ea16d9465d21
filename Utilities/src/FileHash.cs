using System;
using System.IO;
using System.Security.Cryptography;

namespace Utilities
{
    /// <summary>
    /// Hash sums used as security IDs of executable files.
    /// </summary>
    public static class FileHash
    {
        /// <summary>
        /// Computes the MD5 hash sum of a file, with the byte order reversed, as upper case hex text.
        /// </summary>
        /// <param name="fileName">The file to hash.</param>
        /// <returns>The hex text of the reversed MD5 digest.</returns>
        public static string ComputeMD5HashSwapped(string fileName)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(fileName))
            {
                byte[] hash = md5.ComputeHash(stream);
                Array.Reverse(hash);
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }
    }
}

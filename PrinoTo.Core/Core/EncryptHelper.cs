using System.Security.Cryptography;
using System.Text;

namespace PrinoTo.Core
{
    public static class EncryptHelper
    {
        /// <summary>
        /// SHA-1 of the UTF-8 text as 40 upper-case hex digits.
        /// </summary>
        public static string SHA1Encrypt(string text)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }
    }
}

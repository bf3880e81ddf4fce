// Part of the maker's support library, rebuilt from its callers in src/.
using System.Text;

namespace Obremex.CommonLib.App.Cryptography
{
    /// <summary>
    /// MD5 digests of text (UTF-8) as lower-case hex.
    /// </summary>
    public static class MD5
    {
        /// <summary>
        /// 32 hex characters; null counts as "".
        /// </summary>
        public static string Encrypt(string text)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
                StringBuilder sb = new StringBuilder(32);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// 16 hex characters: the middle of the 32 (characters 8 to 23).
        /// </summary>
        public static string Encrypt16(string text)
        {
            return Encrypt(text).Substring(8, 16);
        }
    }
}

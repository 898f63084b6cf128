// Stand-in for the maker's shared library CommonService (not to be had): hashing.
using System;
using System.Security.Cryptography;
using System.Text;

namespace CommonService.Utils.Crypto
{
    public class EncryptUtils
    {
        /// <summary>
        /// The lower-case hex MD5 of the text's bytes in the given charset.
        /// </summary>
        public static string GetMD5(string text, string charset)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.GetEncoding(charset).GetBytes(text)));
        }
    }
}

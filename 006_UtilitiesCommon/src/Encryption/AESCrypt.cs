/*
 * Turns an IV string and a key string into fixed-size byte arrays for an AES cipher with a 128-bit
 * block and a 256-bit key, and passes them to the Crypt base class. Each string keeps only its
 * Base64 alphabet characters and gets '=' padding. It is then padded at the front or trimmed from
 * the front to a fixed length before Base64 decoding.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Utilities.Common.Abstract;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Utilities.Common.Encryption
{
    /// <inheritdoc />
    public class AesCrypt : Crypt, IEncryptor
    {
        private const int BlockSize = 128;
        private const int KeySize = 256;
        /// <summary>
        /// 24 Base64 characters ending in '==' decode to 16 bytes, and 44 ending in '=' decode to
        /// 32 bytes, which matches BlockSize and KeySize in bits.
        /// </summary>
        private const int IvRequiredSymbolsNumber = 24;
        private const int KeyRequiredSymbolsNumber = 44;
    
        public AesCrypt(string iv, string key) : base(IvToByteArray(iv), KeyToByteArray(key)) { }

        /// <summary>
        /// Each read builds a new Aes instance rather than caching one.
        /// </summary>
        protected override SymmetricAlgorithm Algorithm => GetAlgorithm();
    
        private static SymmetricAlgorithm GetAlgorithm()
        {
            var aes = Aes.Create();
            aes.BlockSize = BlockSize;
            aes.KeySize = KeySize;
            return aes;
        }

        private static byte[] IvToByteArray(string str)
        {
            str = RemoveSpecialCharacters(str);
            if (str.IsNullOrEmpty()) throw new ArgumentException("IV must contain at least one valid character.", nameof(str));
            str += "==";
            return ToByteArray(str, IvRequiredSymbolsNumber);
        }

        private static byte[] KeyToByteArray(string str)
        {
            str = RemoveSpecialCharacters(str);

            if (str.IsNullOrEmpty()) throw new ArgumentException("Key must contain at least one valid character.", nameof(str));
            str += "=";
            return ToByteArray(str, KeyRequiredSymbolsNumber);
        }

        private static byte[] ToByteArray(string str, int requiredLength)
        {
            if (str == null)
            {
                throw new ArgumentNullException(nameof(str));
            }

            var leftoverChars = CalculateDelta(str, requiredLength);

            // Example: the IV "abc" becomes "abc==", so the delta is 19 and 19 copies of 'a' are
            // prepended to reach 24 characters. A longer input instead loses its leading
            // characters and keeps the trailing padding.
            str = leftoverChars > 0 ? string.Concat(Enumerable.Repeat(str[0], leftoverChars).Concat(str)) : leftoverChars < 0 ? str.Substring(Math.Abs(leftoverChars), str.Length - Math.Abs(leftoverChars)) : str;

            return Convert.FromBase64String(str);
        }

        private static int CalculateDelta(string str, int requiredLength)
        {
            return requiredLength - str.Length;
        }

        private static string RemoveSpecialCharacters(string str)
        {
            var sb = new StringBuilder();
            foreach (var c in str)
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '+' || c == '/')
                    sb.Append(c);
            return sb.ToString();
        }    
        
    }
}

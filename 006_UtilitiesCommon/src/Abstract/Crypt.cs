using System.Security.Cryptography;

namespace Utilities.Common.Abstract
{
    /// <summary>
    /// Symmetric encryption with a fixed key and IV; the subclass picks the algorithm.
    /// </summary>
    public abstract class Crypt : IEncryptor
    {
        private readonly byte[] _iv;
        private readonly byte[] _key;

        protected Crypt(byte[] iv, byte[] key)
        {
            _iv = iv;
            _key = key;
        }

        /// <summary>
        /// A new algorithm instance on every read; the caller disposes it.
        /// </summary>
        protected abstract SymmetricAlgorithm Algorithm { get; }

        public byte[] Encrypt(byte[] data)
        {
            using var algorithm = Algorithm;
            using var encryptor = algorithm.CreateEncryptor(_key, _iv);
            return encryptor.TransformFinalBlock(data, 0, data.Length);
        }

        public byte[] Decrypt(byte[] data)
        {
            using var algorithm = Algorithm;
            using var decryptor = algorithm.CreateDecryptor(_key, _iv);
            return decryptor.TransformFinalBlock(data, 0, data.Length);
        }
    }
}

/*
 * Feeds values into a HashAlgorithm as bytes and returns the final digest. Each Add turns its
 * argument into bytes and passes them to TransformBlock. GetHash finalizes, caches the digest and
 * disposes the algorithm, so no Add may follow it. Add returns a copy of this struct, and all
 * copies share one algorithm object, so finishing one disposes it for the others.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System;

namespace Utilities.Common
{
    [Obfuscation(Exclude = false, Feature = "-rename", ApplyToMembers = true)]
    public struct HashCodeComputer : IDisposable
    {
        private static readonly byte[] EmptyBuffer = Array.Empty<byte>();

        private HashAlgorithm _algorithm;

        private byte[] _hash;


        public HashCodeComputer(HashAlgorithm algorithm)
        {
            _algorithm = algorithm;
            _hash = EmptyBuffer;
        }


        public byte[] GetHash()
        {
            // EmptyBuffer, compared by reference, marks "not yet computed". A second call returns
            // the cached digest without touching the disposed algorithm.
            if (_hash == EmptyBuffer)
            {
                // A final block of zero bytes completes the data already passed through
                // TransformBlock, after which Hash holds the digest.
                _algorithm.TransformFinalBlock(EmptyBuffer, 0, 0);

                _hash = _algorithm.Hash;

                Dispose();
            }

            return _hash;
        }

        /// <summary>
        /// BitConverter uses the machine's byte order, so numeric values can hash differently on
        /// little- and big-endian platforms.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public HashCodeComputer Add(bool flag) => TransformBlock(BitConverter.GetBytes(flag));

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public HashCodeComputer Add(sbyte flag) => TransformBlock(new byte[] { (byte)flag });


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public HashCodeComputer Add(short value) => TransformBlock(BitConverter.GetBytes(value));

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public HashCodeComputer Add(ushort value) => TransformBlock(BitConverter.GetBytes(value));

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public HashCodeComputer Add(int value) => TransformBlock(BitConverter.GetBytes(value));

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public HashCodeComputer Add(uint value) => TransformBlock(BitConverter.GetBytes(value));

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public HashCodeComputer Add(long value) => TransformBlock(BitConverter.GetBytes(value));

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public HashCodeComputer Add(ulong value) => TransformBlock(BitConverter.GetBytes(value));


        /// <summary>
        /// Null text is skipped, giving the same hash as no call at all. ignoreCase uppercases with
        /// the current culture before UTF-8 encoding.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public HashCodeComputer Add(string text, bool ignoreCase = false)
        {
            if (text is not null)
                TransformBlock(System.Text.Encoding.UTF8.GetBytes(ignoreCase ? text.ToUpper() : text));

            return this;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public HashCodeComputer Add(byte[] bytesArray)
        {
            if (bytesArray is not null)
                TransformBlock(bytesArray);

            return this;
        }

        private HashCodeComputer TransformBlock(byte[] block)
        {
            _algorithm.TransformBlock(block, 0, block.Length, null, 0);
            return this;
        }

        public void Dispose()
        {
            _algorithm?.Dispose();
            _algorithm = null;
        }
    }
}

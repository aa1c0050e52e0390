/*
 * Serializes the polymorphic ScanError by mapping its error type string to a concrete class
 * through ScanError.SealedHeirs, then running the non-generic serializer for that class. A nested
 * resolver supplies DynamicObjectResolver formatters for ScanError and its subclasses, caching one
 * per type, and uses the standard resolver for all other types. The concrete class is therefore
 * written by its own attribute layout.
 */
using System;
using System.Reflection;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;
using Messages.DataContracts;
using Messages.Extensions;

namespace Messages.Serialization
{
    internal sealed class ScanErrorFormatter : IMessagePackFormatter<ScanError>
    {
        private sealed class ScanErrorFormatterResolver : IFormatterResolver
        {
            private static readonly MethodInfo GetFormatterRuntimeMethod = typeof(IFormatterResolver).GetRuntimeMethod(nameof(GetFormatter), Type.EmptyTypes);

            public static readonly IFormatterResolver Instance = new ScanErrorFormatterResolver();

            public IMessagePackFormatter<T> GetFormatter<T>()
            {
                // Falls back to the standard resolver for any type outside the ScanError
                // hierarchy. Nested members of an error are resolved there, not by the caller's
                // resolver.
                return FormatterCache<T>.Formatter ?? MessagePackSerializerOptions.Standard.Resolver.GetFormatter<T>();
            }

            private static class FormatterCache<T>
            {
                internal static readonly IMessagePackFormatter<T> Formatter;

                static FormatterCache()
                {
                    // The static constructor runs once per T. For types outside the ScanError
                    // hierarchy, Formatter stays null and GetFormatter takes the fallback.
                    if (!typeof(ScanError).IsAssignableFrom(typeof(T)))
                    {
                        return;
                    }

                    var f = GetFormatterRuntimeMethod.MakeGenericMethod(typeof(T)).Invoke(DynamicObjectResolver.Instance, null);

                    if (f != null)
                    {
                        Formatter = (IMessagePackFormatter<T>)f;
                    }
                }
            }
        }

        public ScanError Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            var peekReader = reader.CreatePeekReader();

            // Inspects a copy of the reader. After the array header it skips the first three
            // elements and reads the fourth as the error type. The error type must sit at array
            // index 3, and each subclass must be encoded as an array.
            peekReader.ReadArrayHeader();

            for (var i = 0; i < 3; i++)
            {
                peekReader.Skip();
            }

            var errorType = peekReader.ReadString();

            if (!ScanError.SealedHeirs.TryGetValue(errorType, out var clrType))
            {
                throw new MessagePackSerializationException($"Can't find formatter for \"{errorType}\" scan error.");
            }

            // The real reader is then consumed from the start of the object. With an unknown error
            // type, the method throws before that reader is advanced.
            return (ScanError)MessagePackSerializer.Deserialize(clrType, ref reader, options.WithResolver(ScanErrorFormatterResolver.Instance));
        }

        public void Serialize(ref MessagePackWriter writer, ScanError value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            if (!ScanError.SealedHeirs.TryGetValue(value.ErrorType, out var clrType))
            {
                throw new MessagePackSerializationException($"Can't find formatter for \"{value.ErrorType}\" scan error.");
            }

            MessagePackSerializer.Serialize(clrType, ref writer, value, options.WithResolver(ScanErrorFormatterResolver.Instance));
        }
    }
}

/*
 * Serializes the polymorphic IssueBase by dispatching on its issue type to a formatter for the
 * matching concrete class. A static table maps six issue types to formatters from
 * DynamicObjectResolver, stored untyped. Deserialize peeks the type code from the encoded object,
 * and Serialize reads it from the value. Both then cast the table entry to the concrete generic
 * formatter through two private helpers. Nil maps to null in both directions, and a type with no
 * table entry raises a serialization exception.
 */
using System.Collections.Generic;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Messages.Extensions;

namespace Messages.Serialization
{
    internal sealed class IssueBaseFormatter : IMessagePackFormatter<IssueBase>
    {
        /// <summary>
        /// Entries are typed as the non-generic interface so that one dictionary can hold
        /// formatters for different concrete classes. The switches below supply the matching
        /// generic cast.
        /// </summary>
        private static readonly Dictionary<IssueType, IMessagePackFormatter> _formatters;

        static IssueBaseFormatter()
        {
            // Formatters come from DynamicObjectResolver rather than from the caller's resolver,
            // so each concrete class is written by its own attribute layout. The table is built
            // once, when the type is first used.
            _formatters = new Dictionary<IssueType, IMessagePackFormatter>
            {
                [IssueType.Vulnerability] = DynamicObjectResolver.Instance.GetFormatter<IssueVulnerability>(),
                [IssueType.Weakness] = DynamicObjectResolver.Instance.GetFormatter<IssueWeakness>(),
                [IssueType.Configuration] = DynamicObjectResolver.Instance.GetFormatter<IssueConfiguration>(),
                [IssueType.BlackBox] = DynamicObjectResolver.Instance.GetFormatter<IssueBlackBox>(),
                [IssueType.YaraMatch] = DynamicObjectResolver.Instance.GetFormatter<IssueYaraMatch>(),
                [IssueType.Fingerprint] = DynamicObjectResolver.Instance.GetFormatter<IssueFingerprint>()
            };
        }

        public IssueBase Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // The type code is read through a peek reader for the "issueType" key, and the chosen
            // formatter then reads the same reader from its current position. This lookup must
            // therefore leave that position at the start of the object. For example, an encoded
            // code equal to IssueType.Configuration routes the whole object to
            // IssueConfiguration's formatter.
            var issueType = (IssueType)reader.CreatePeekPropertyReader("issueType").ReadInt32();

            if (_formatters.TryGetValue(issueType, out var formatter))
            {
                // Adding an issue type needs both a table entry and a case here. With only the
                // table entry, the switch matches nothing and control falls through to the
                // exception below.
                switch (issueType)
                {
                    case IssueType.Vulnerability:
                        return Deserialize<IssueVulnerability>(formatter, ref reader, options);

                    case IssueType.Weakness:
                        return Deserialize<IssueWeakness>(formatter, ref reader, options);

                    case IssueType.Configuration:
                        return Deserialize<IssueConfiguration>(formatter, ref reader, options);

                    case IssueType.BlackBox:
                        return Deserialize<IssueBlackBox>(formatter, ref reader, options);

                    case IssueType.YaraMatch:
                        return Deserialize<IssueYaraMatch>(formatter, ref reader, options);

                    case IssueType.Fingerprint:
                        return Deserialize<IssueFingerprint>(formatter, ref reader, options);
                }
            }

            throw new MessagePackSerializationException($"Can't find formatter for \"{issueType}\" scan issue.");
        }

        public void Serialize(ref MessagePackWriter writer, IssueBase value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            if (_formatters.TryGetValue(value.IssueType, out var formatter))
            {
                // The helper casts the value to the class chosen by IssueType. An object whose
                // IssueType says Vulnerability but whose runtime class is another one throws
                // InvalidCastException.
                switch (value.IssueType)
                {
                    case IssueType.Vulnerability:
                        Serialize<IssueVulnerability>(formatter, ref writer, value, options);
                        return;

                    case IssueType.Weakness:
                        Serialize<IssueWeakness>(formatter, ref writer, value, options);
                        return;

                    case IssueType.Configuration:
                        Serialize<IssueConfiguration>(formatter, ref writer, value, options);
                        return;

                    case IssueType.BlackBox:
                        Serialize<IssueBlackBox>(formatter, ref writer, value, options);
                        return;

                    case IssueType.YaraMatch:
                        Serialize<IssueYaraMatch>(formatter, ref writer, value, options);
                        return;

                    case IssueType.Fingerprint:
                        Serialize<IssueFingerprint>(formatter, ref writer, value, options);
                        return;
                }
            }

            throw new MessagePackSerializationException($"Can't find formatter for \"{value.IssueType}\" scan issue.");
        }

        /// <summary>
        /// Casts the untyped table entry to the formatter for T. The entry must have been created
        /// for T, otherwise the cast throws.
        /// </summary>
        private T Deserialize<T>(IMessagePackFormatter formatter, ref MessagePackReader reader, MessagePackSerializerOptions options) where T : IssueBase
        {
            return ((IMessagePackFormatter<T>)formatter).Deserialize(ref reader, options);
        }

        private void Serialize<T>(IMessagePackFormatter formatter, ref MessagePackWriter writer, IssueBase issue, MessagePackSerializerOptions options) where T : IssueBase
        {
            ((IMessagePackFormatter<T>)formatter).Serialize(ref writer, (T)issue, options);
        }
    }
}

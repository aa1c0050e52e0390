/*
 * Serializes the polymorphic IssueBaseMetadata by choosing a concrete formatter from the issue
 * type. A static table sends five issue types to one shared IssueMetadata formatter and
 * Fingerprint to the IssueFingerprintMetadata formatter, both taken from DynamicObjectResolver.
 * The type code is peeked from the encoded object when reading and taken from the value when
 * writing. Nil maps to null, and a type with no entry raises a serialization exception.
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
    internal sealed class IssueMetadataFormatter : IMessagePackFormatter<IssueBaseMetadata>
    {
        private static readonly Dictionary<IssueType, IMessagePackFormatter> _formatters;

        static IssueMetadataFormatter()
        {
            // Built once for the type. Reusing one instance for five keys means those types share
            // a single wire layout, and only Fingerprint metadata has its own.
            var defaultFormatterType = DynamicObjectResolver.Instance.GetFormatter<IssueMetadata>();

            _formatters = new Dictionary<IssueType, IMessagePackFormatter>
            {
                [IssueType.Vulnerability] = defaultFormatterType,
                [IssueType.Weakness] = defaultFormatterType,
                [IssueType.Configuration] = defaultFormatterType,
                [IssueType.BlackBox] = defaultFormatterType,
                [IssueType.YaraMatch] = defaultFormatterType,
                [IssueType.Fingerprint] = DynamicObjectResolver.Instance.GetFormatter<IssueFingerprintMetadata>()
            };
        }

        public IssueBaseMetadata Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // The peeked code must not advance the reader, because the selected formatter decodes
            // the whole object from the same position. For example, a Weakness code routes to the
            // shared IssueMetadata formatter.
            var issueType = (IssueType)reader.CreatePeekPropertyReader("issueType").ReadInt32();

            if (_formatters.TryGetValue(issueType, out var formatter))
            {
                switch (issueType)
                {
                    case IssueType.Vulnerability:
                    case IssueType.Weakness:
                    case IssueType.Configuration:
                    case IssueType.BlackBox:
                    case IssueType.YaraMatch:
                        return ((IMessagePackFormatter<IssueMetadata>)formatter).Deserialize(ref reader, options);

                    case IssueType.Fingerprint:
                        return ((IMessagePackFormatter<IssueFingerprintMetadata>)formatter).Deserialize(ref reader, options);
                }
            }

            throw new MessagePackSerializationException($"Can't find formatter for \"{issueType}\" issue metadata.");
        }

        public void Serialize(ref MessagePackWriter writer, IssueBaseMetadata value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            if (_formatters.TryGetValue(value.IssueType, out var formatter))
            {
                // The runtime class must match the group of its IssueType. Metadata marked
                // Fingerprint must be an IssueFingerprintMetadata, and the other five types must
                // be an IssueMetadata, or the cast throws InvalidCastException.
                switch (value.IssueType)
                {
                    case IssueType.Vulnerability:
                    case IssueType.Weakness:
                    case IssueType.Configuration:
                    case IssueType.BlackBox:
                    case IssueType.YaraMatch:
                        ((IMessagePackFormatter<IssueMetadata>)formatter).Serialize(ref writer, (IssueMetadata)value, options);
                        return;

                    case IssueType.Fingerprint:
                        ((IMessagePackFormatter<IssueFingerprintMetadata>)formatter).Serialize(ref writer, (IssueFingerprintMetadata)value, options);
                        return;
                }
            }

            // Raised for an IssueType with no table entry. An entry without a matching case would
            // also end here.
            throw new MessagePackSerializationException($"Can't find formatter for \"{value.IssueType}\" issue metadata.");
        }
    }
}

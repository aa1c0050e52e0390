/*
 * Serializes the polymorphic IssueDescriptionBase by choosing a concrete formatter from the issue
 * type. Five of the six listed types share one formatter for IssueDescription, while Fingerprint
 * uses the formatter for IssueFingerprintDescription. On read the type is peeked from the encoded
 * data, and on write it is taken from the value. Nil maps to null, and a type missing from the
 * table raises a serialization exception.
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
    internal sealed class IssueDescriptionFormatter : IMessagePackFormatter<IssueDescriptionBase>
    {
        private static readonly Dictionary<IssueType, IMessagePackFormatter> _formatters;

        static IssueDescriptionFormatter()
        {
            // One IssueDescription formatter instance is shared by five table entries, and only
            // the Fingerprint entry differs. The table and both switches must agree on which types
            // fall into each group.
            var defaultFormatterType = DynamicObjectResolver.Instance.GetFormatter<IssueDescription>();

            _formatters = new Dictionary<IssueType, IMessagePackFormatter>
            {
                [IssueType.Vulnerability] = defaultFormatterType,
                [IssueType.Weakness] = defaultFormatterType,
                [IssueType.Configuration] = defaultFormatterType,
                [IssueType.BlackBox] = defaultFormatterType,
                [IssueType.YaraMatch] = defaultFormatterType,
                [IssueType.Fingerprint] = DynamicObjectResolver.Instance.GetFormatter<IssueFingerprintDescription>()
            };
        }

        public IssueDescriptionBase Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // The chosen formatter reads the same reader after this peek, so the lookup must not
            // move its position. For example, a BlackBox code yields a plain IssueDescription, the
            // same class that a Vulnerability code yields.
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
                        return ((IMessagePackFormatter<IssueDescription>)formatter).Deserialize(ref reader, options);

                    case IssueType.Fingerprint:
                        return ((IMessagePackFormatter<IssueFingerprintDescription>)formatter).Deserialize(ref reader, options);
                }
            }

            throw new MessagePackSerializationException($"Can't find formatter for \"{issueType}\" description.");
        }

        public void Serialize(ref MessagePackWriter writer, IssueDescriptionBase value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            if (_formatters.TryGetValue(value.IssueType, out var formatter))
            {
                // The value is cast according to its group. A description whose IssueType is
                // Fingerprint must be an IssueFingerprintDescription, and one of the other five
                // types must be an IssueDescription, or the cast throws InvalidCastException.
                switch (value.IssueType)
                {
                    case IssueType.Vulnerability:
                    case IssueType.Weakness:
                    case IssueType.Configuration:
                    case IssueType.BlackBox:
                    case IssueType.YaraMatch:
                        ((IMessagePackFormatter<IssueDescription>)formatter).Serialize(ref writer, (IssueDescription)value, options);
                        return;

                    case IssueType.Fingerprint:
                        ((IMessagePackFormatter<IssueFingerprintDescription>)formatter).Serialize(ref writer, (IssueFingerprintDescription)value, options);
                        return;
                }
            }

            // Reached for any IssueType outside the six in the table, such as an unassigned enum
            // value.
            throw new MessagePackSerializationException($"Can't find formatter for \"{value.IssueType}\" description.");
        }
    }
}

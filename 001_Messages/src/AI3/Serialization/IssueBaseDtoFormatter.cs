/*
 * Serializes and deserializes the abstract IssueBaseDto with MessagePack by choosing, from the
 * issue's IssueType, the formatter that DynamicObjectResolver builds for the matching concrete
 * issue class. Reading peeks the "IssueType" property ahead, looks up the formatter in a static
 * map shared by all instances, and hands the whole object to that formatter. Writing looks up the
 * same map by the value's IssueType property. The generic helpers cast the untyped formatter back
 * to its typed interface. An issue type must appear in both the map and the switch to round-trip;
 * any other type throws MessagePackSerializationException.
 */
using System.Collections.Generic;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;
using Messages.AI3.Issue;
using Messages.DataContracts.Enums;
using Utilities.Serialization.MessagePack.Extensions;

namespace Messages.AI3.Serialization
{
    internal sealed class IssueBaseDtoFormatter : IMessagePackFormatter<IssueBaseDto>
    {
        /// <summary>
        /// Built once per process. Each value is the untyped view of a typed formatter, so the
        /// helpers below must cast it back to IMessagePackFormatter&lt;T&gt; with the same T that
        /// its key names in the switches.
        /// </summary>
        private static readonly Dictionary<IssueType, IMessagePackFormatter> _formatters 
            = new Dictionary<IssueType, IMessagePackFormatter>
        {
            { IssueType.Vulnerability, DynamicObjectResolver.Instance.GetFormatter<IssueVulnerabilityDto>() },
            { IssueType.Weakness, DynamicObjectResolver.Instance.GetFormatter<IssueWeaknessDto>() },
            { IssueType.Configuration, DynamicObjectResolver.Instance.GetFormatter<IssueConfigurationDto>() },
            { IssueType.BlackBox, DynamicObjectResolver.Instance.GetFormatter<IssueBlackBoxDto>() },
            { IssueType.Fingerprint, DynamicObjectResolver.Instance.GetFormatter<IssueFingerprintDto>() },
            { IssueType.FingerprintSca, DynamicObjectResolver.Instance.GetFormatter<IssueFingerprintScaDto>() },
            { IssueType.Sca, DynamicObjectResolver.Instance.GetFormatter<IssueScaDto>() },
            { IssueType.Pygrep, DynamicObjectResolver.Instance.GetFormatter<IssuePygrepDto>() },
        };

        public IssueBaseDto Deserialize(
            ref MessagePackReader reader,
            MessagePackSerializerOptions options)
        {
            // A nil token means a null issue; it is checked first because a nil token has no
            // properties to peek.
            if (reader.TryReadNil())
            {
                return null;
            }

            // The peek reader reads ahead without advancing the main reader, so the concrete
            // formatter chosen below still starts at the beginning of the object. The stored
            // integer is cast to the enum without a range check.
            var issueType = (IssueType)reader.CreatePeekPropertyReader("IssueType").ReadInt32();

            // Both the map lookup and the switch must match; a type found in the map but missing
            // from the switch falls through to the exception.
            if (_formatters.TryGetValue(issueType, out IMessagePackFormatter formatter))
            {
                switch (issueType)
                {
                    case IssueType.Vulnerability:
                        return this.Deserialize<IssueVulnerabilityDto>(formatter, ref reader, options);
                    case IssueType.Weakness:
                        return this.Deserialize<IssueWeaknessDto>(formatter, ref reader, options);
                    case IssueType.Configuration:
                        return this.Deserialize<IssueConfigurationDto>(formatter, ref reader, options);
                    case IssueType.BlackBox:
                        return this.Deserialize<IssueBlackBoxDto>(formatter, ref reader, options);
                    case IssueType.Fingerprint:
                        return this.Deserialize<IssueFingerprintDto>(formatter, ref reader, options);
                    case IssueType.FingerprintSca:
                        return this.Deserialize<IssueFingerprintScaDto>(formatter, ref reader, options);
                    case IssueType.Sca:
                        return this.Deserialize<IssueScaDto>(formatter, ref reader, options);
                    case IssueType.Pygrep:
                        return this.Deserialize<IssuePygrepDto>(formatter, ref reader, options);
                }
            }

            // Reached for any type missing from the map or the switch, including integers that
            // name no defined IssueType member.
            throw new MessagePackSerializationException($"Can't find formatter for \"{issueType}\" scan issue.");
        }

        public void Serialize(
            ref MessagePackWriter writer,
            IssueBaseDto value,
            MessagePackSerializerOptions options)
        {
            // Writes nil for null, so that TryReadNil in Deserialize returns null on the way back.
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            // Dispatch uses the IssueType property, not the runtime class, so a value whose
            // property disagrees with its class fails on the cast in Serialize<T>.
            if (_formatters.TryGetValue(value.IssueType, out IMessagePackFormatter formatter))
            {
                switch (value.IssueType)
                {
                    case IssueType.Vulnerability:
                        this.Serialize<IssueVulnerabilityDto>(formatter, ref writer, value, options);
                        return;
                    case IssueType.Weakness:
                        this.Serialize<IssueWeaknessDto>(formatter, ref writer, value, options);
                        return;
                    case IssueType.Configuration:
                        this.Serialize<IssueConfigurationDto>(formatter, ref writer, value, options);
                        return;
                    case IssueType.BlackBox:
                        this.Serialize<IssueBlackBoxDto>(formatter, ref writer, value, options);
                        return;
                    case IssueType.Fingerprint:
                        this.Serialize<IssueFingerprintDto>(formatter, ref writer, value, options);
                        return;
                    case IssueType.Pygrep:
                        this.Serialize<IssuePygrepDto>(formatter, ref writer, value, options);
                        return;
                    case IssueType.Sca:
                        this.Serialize<IssueScaDto>(formatter, ref writer, value, options);
                        return;
                    case IssueType.FingerprintSca:
                        this.Serialize<IssueFingerprintScaDto>(formatter, ref writer, value, options);
                        return;
                }
            }

            throw new MessagePackSerializationException($"Can't find formatter for \"{value.IssueType}\" scan issue.");
        }

        /// <summary>
        /// Casts the stored formatter to the typed interface; if the map holds a formatter for a
        /// different class than T, the cast throws InvalidCastException.
        /// </summary>
        private T Deserialize<T>(
            IMessagePackFormatter formatter,
            ref MessagePackReader reader,
            MessagePackSerializerOptions options)
            where T : IssueBaseDto
        {
            return ((IMessagePackFormatter<T>)formatter).Deserialize(ref reader, options);
        }

        /// <summary>
        /// Same formatter cast as Deserialize&lt;T&gt;, plus a downcast of the issue to T, which
        /// throws if the issue is not a T.
        /// </summary>
        private void Serialize<T>(
            IMessagePackFormatter formatter,
            ref MessagePackWriter writer,
            IssueBaseDto issue,
            MessagePackSerializerOptions options)
            where T : IssueBaseDto
        {
            ((IMessagePackFormatter<T>)formatter).Serialize(ref writer, (T)issue, options);
        }
    }
}

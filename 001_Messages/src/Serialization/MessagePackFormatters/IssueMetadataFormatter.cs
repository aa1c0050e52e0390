/*
 * Serializes IssueBaseMetadata polymorphically by IssueType. Six issue types share the
 * IssueMetadata formatter, and Fingerprint uses the IssueFingerprintMetadata formatter; both come
 * from DynamicObjectResolver. Reading peeks at the integer "issueType" property through a separate
 * reader and passes the untouched reader to the chosen formatter, while writing switches on the
 * value's own IssueType. Issue types not in the table, such as FingerprintSca and Sca, end in the
 * exception.
 */
using System.Collections.Generic;
using Messages.DataContracts.Description;
using Messages.DataContracts.Description.Abstract;
using Messages.DataContracts.Enums;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;
using Utilities.Serialization.MessagePack.Extensions;

namespace Messages.Serialization.MessagePackFormatters
{
	internal sealed class IssueMetadataFormatter : IMessagePackFormatter<IssueBaseMetadata>
	{
		/// <summary>
		/// Each entry is cast back to the formatter type its switch case expects, so moving an
		/// issue type to another metadata class means changing this table and both switches.
		/// </summary>
		private static readonly Dictionary<IssueType, IMessagePackFormatter> _formatters = new Dictionary<IssueType, IMessagePackFormatter>
		{
			{IssueType.Vulnerability,DynamicObjectResolver.Instance.GetFormatter<IssueMetadata>()},
			{IssueType.Weakness,DynamicObjectResolver.Instance.GetFormatter<IssueMetadata>()},
			{IssueType.Configuration,DynamicObjectResolver.Instance.GetFormatter<IssueMetadata>()},
			{IssueType.BlackBox,DynamicObjectResolver.Instance.GetFormatter<IssueMetadata>()},
			{IssueType.YaraMatch,DynamicObjectResolver.Instance.GetFormatter<IssueMetadata>()},
			{IssueType.Pygrep,DynamicObjectResolver.Instance.GetFormatter<IssueMetadata>()},
			{IssueType.Fingerprint,DynamicObjectResolver.Instance.GetFormatter<IssueFingerprintMetadata>()},
		};

		public IssueBaseMetadata Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			if (reader.TryReadNil())
			{
				return null;
			}

			// The peek reader leaves reader at the metadata object's start, which the concrete
			// formatter needs in order to read the whole object.
			MessagePackReader peekReader = reader.CreatePeekPropertyReader("issueType");
			IssueType issueType = (IssueType)peekReader.ReadInt32();

			if (_formatters.TryGetValue(issueType, out var formatter))
			{
				switch (issueType)
				{
					case IssueType.Vulnerability:
					case IssueType.Weakness:
					case IssueType.Configuration:
					case IssueType.BlackBox:
					case IssueType.YaraMatch:
					case IssueType.Pygrep:
						IMessagePackFormatter<IssueMetadata> typedFormatter = (IMessagePackFormatter<IssueMetadata>)formatter;
						return typedFormatter.Deserialize(ref reader, options);
					case IssueType.Fingerprint:
						IMessagePackFormatter<IssueFingerprintMetadata> fingerprintFormatter = (IMessagePackFormatter<IssueFingerprintMetadata>)formatter;
						return fingerprintFormatter.Deserialize(ref reader, options);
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
				switch (value.IssueType)
				{
					case IssueType.Vulnerability:
					case IssueType.Weakness:
					case IssueType.Configuration:
					case IssueType.BlackBox:
					case IssueType.YaraMatch:
					case IssueType.Pygrep:
						IMessagePackFormatter<IssueMetadata> typedFormatter = (IMessagePackFormatter<IssueMetadata>)formatter;
						// The cast throws InvalidCastException if the value's IssueType names one
						// of these six types but its runtime class is not an IssueMetadata.
						typedFormatter.Serialize(ref writer, (IssueMetadata)value, options);
						return;
					case IssueType.Fingerprint:
						IMessagePackFormatter<IssueFingerprintMetadata> fingerprintFormatter = (IMessagePackFormatter<IssueFingerprintMetadata>)formatter;
						// Likewise, a Fingerprint value must be an IssueFingerprintMetadata or
						// this cast throws.
						fingerprintFormatter.Serialize(ref writer, (IssueFingerprintMetadata)value, options);
						return;
				}
			}

			throw new MessagePackSerializationException($"Can't find formatter for \"{value.IssueType}\" issue metadata.");
		}
	}
}

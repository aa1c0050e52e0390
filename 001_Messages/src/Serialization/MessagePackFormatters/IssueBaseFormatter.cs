/*
 * Serializes IssueBase polymorphically: each concrete issue class is written and read with the
 * formatter that DynamicObjectResolver builds for it, chosen by the issue's IssueType. Writing
 * looks at the value's own IssueType. Reading first peeks at the serialized "issueType" property,
 * read as an integer, and then hands the unchanged reader to the matching concrete formatter. The
 * table and both switches must list the same types, because a type missing from any of them ends
 * in the exception.
 */
using System.Collections.Generic;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Issue;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;
using Utilities.Serialization.MessagePack.Extensions;

namespace Messages.Serialization.MessagePackFormatters
{
	internal sealed class IssueBaseFormatter : IMessagePackFormatter<IssueBase>
	{
		/// <summary>
		/// Built once per process. Each formatter is stored untyped and later cast back to
		/// IMessagePackFormatter of the class its switch case names, so a mismatched pairing fails
		/// with an InvalidCastException when used.
		/// </summary>
		private static readonly Dictionary<IssueType, IMessagePackFormatter> _formatters = new Dictionary<IssueType, IMessagePackFormatter>
		{
			{IssueType.Vulnerability,DynamicObjectResolver.Instance.GetFormatter<IssueVulnerability>()},
			{IssueType.Weakness,DynamicObjectResolver.Instance.GetFormatter<IssueWeakness>()},
			{IssueType.Configuration,DynamicObjectResolver.Instance.GetFormatter<IssueConfiguration>()},
			{IssueType.BlackBox,DynamicObjectResolver.Instance.GetFormatter<IssueBlackBox>()},
			{IssueType.YaraMatch,DynamicObjectResolver.Instance.GetFormatter<IssueYaraMatch>()},
			{IssueType.Fingerprint,DynamicObjectResolver.Instance.GetFormatter<IssueFingerprint>()},
			{IssueType.Pygrep,DynamicObjectResolver.Instance.GetFormatter<IssuePygrep>()},
			{IssueType.FingerprintSca,DynamicObjectResolver.Instance.GetFormatter<IssueFingerprintSca>()},
			{IssueType.Sca,DynamicObjectResolver.Instance.GetFormatter<IssueSca>()},
		};

		public IssueBase Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
		{
			if (reader.TryReadNil())
			{
				return null;
			}

			// The type is read from a separate peek reader so that reader, passed on below, still
			// starts at the issue object for the concrete formatter.
			MessagePackReader peekReader = reader.CreatePeekPropertyReader("issueType");
			// The enum travels as an integer; a number with no table entry falls through to the
			// exception below.
			IssueType issueType = (IssueType)peekReader.ReadInt32();

			if (_formatters.TryGetValue(issueType, out var formatter))
			{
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
					case IssueType.Pygrep:
						return Deserialize<IssuePygrep>(formatter, ref reader, options);
					case IssueType.FingerprintSca:
						return Deserialize<IssueFingerprintSca>(formatter, ref reader, options);
					case IssueType.Sca:
						return Deserialize<IssueSca>(formatter, ref reader, options);
				}
			}

			// Also reached when the peeked issueType has a table entry but no switch case.
			throw new MessagePackSerializationException($"Can't find formatter for \"{issueType}\" scan issue.");
		}

		public void Serialize(ref MessagePackWriter writer, IssueBase value, MessagePackSerializerOptions options)
		{
			if (value == null)
			{
				writer.WriteNil();
				return;
			}

			// The formatter is chosen by the value's IssueType, not its runtime class, so an
			// object whose IssueType disagrees with its class fails at the cast in Serialize<T>.
			if (_formatters.TryGetValue(value.IssueType, out var formatter))
			{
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
					case IssueType.Pygrep:
						Serialize<IssuePygrep>(formatter, ref writer, value, options);
						return;
					case IssueType.FingerprintSca:
						Serialize<IssueFingerprintSca>(formatter, ref writer, value, options);
						return;
					case IssueType.Sca:
						Serialize<IssueSca>(formatter, ref writer, value, options);
						return;
				}
			}

			throw new MessagePackSerializationException($"Can't find formatter for \"{value.IssueType}\" scan issue.");
		}

		/// <summary>
		/// Casts the table's untyped formatter to the concrete type and lets it read the whole
		/// issue object from the current position.
		/// </summary>
		private T Deserialize<T>(IMessagePackFormatter formatter, ref MessagePackReader reader, MessagePackSerializerOptions options)
			where T : IssueBase
		{
			IMessagePackFormatter<T> typedFormatter = (IMessagePackFormatter<T>) formatter;
			return typedFormatter.Deserialize(ref reader, options);
		}

		/// <summary>
		/// Casting issue to T throws InvalidCastException when its runtime class is neither T nor a
		/// subclass of it.
		/// </summary>
		private void Serialize<T>(IMessagePackFormatter formatter, ref MessagePackWriter writer, IssueBase issue, MessagePackSerializerOptions options)
			where T : IssueBase
		{
			IMessagePackFormatter<T> typedFormatter = (IMessagePackFormatter<T>) formatter;
			typedFormatter.Serialize(ref writer, (T) issue, options);
		}
	}
}

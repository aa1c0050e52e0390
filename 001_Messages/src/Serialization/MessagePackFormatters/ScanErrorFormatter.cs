/*
 * Serializes ScanError polymorphically by its ErrorType name: ScanError.SealedHeirs maps the name
 * to a concrete type, which is then serialized through a nested resolver. That resolver serves
 * ScanError-derived types with DynamicObjectResolver's formatter, and all other types from the
 * standard resolver rather than the caller's. Reading expects each error as an array whose fourth
 * element is the ErrorType string.
 */
using System;
using System.Reflection;
using Messages.DataContracts.ScanError.Abstract;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;

namespace Messages.Serialization.MessagePackFormatters
{
	internal sealed class ScanErrorFormatter : IMessagePackFormatter<ScanError>
	{
		private sealed class ScanErrorFormatterResolver : IFormatterResolver
		{
			/// <summary>
			/// The interface's generic GetFormatter definition, made concrete for each type below
			/// and invoked on DynamicObjectResolver.
			/// </summary>
			private static readonly System.Reflection.MethodInfo GetFormatterRuntimeMethod = typeof(IFormatterResolver).GetRuntimeMethod(nameof(GetFormatter), Type.EmptyTypes);

			public static readonly IFormatterResolver Instance = new ScanErrorFormatterResolver();

			public IMessagePackFormatter<T> GetFormatter<T>()
			{
				return FormatterCache<T>.Formatter ?? MessagePackSerializerOptions.Standard.Resolver.GetFormatter<T>();
			}

			/// <summary>
			/// The static constructor runs once per T, so the reflective lookup happens at most
			/// once per type; for types outside the ScanError hierarchy, Formatter stays null and
			/// GetFormatter falls back to the standard resolver.
			/// </summary>
			private static class FormatterCache<T>
			{
				internal static readonly IMessagePackFormatter<T> Formatter;

				static FormatterCache()
				{
					if (!typeof(ScanError).IsAssignableFrom(typeof(T)))
					{
						return;
					}

					object runtimeFormatter = GetFormatterRuntimeMethod.MakeGenericMethod(typeof(T)).Invoke(DynamicObjectResolver.Instance, null);
					if (runtimeFormatter != null)
					{
						Formatter = (IMessagePackFormatter<T>)runtimeFormatter;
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

			// CreatePeekReader copies the reader, so skipping ahead here leaves reader at the
			// error's start for the real deserialization.
			MessagePackReader peekReader = reader.CreatePeekReader();
			peekReader.ReadArrayHeader();
			// Skips elements 0 to 2; for an array [x, y, z, "Name", ...], the next read yields
			// "Name".
			for (int i = 0; i < 3; i++)
			{
				peekReader.Skip();
			}

			string errorType = peekReader.ReadString();
			if (errorType == null)
			{
				throw new MessagePackSerializationException("Can't find formatter for null error type");
			}

			if (ScanError.SealedHeirs.TryGetValue(errorType, out Type type))
			{
				// Deserializes as the concrete type through the nested resolver.
				return (ScanError)MessagePackSerializer.Deserialize(type, ref reader, options.WithResolver(ScanErrorFormatterResolver.Instance).WithCompression(MessagePackCompression.None));
			}
			else
			{
				throw new MessagePackSerializationException($"Can't find formatter for \"{errorType}\" scan error.");
			}
		}

		public void Serialize(ref MessagePackWriter writer, ScanError value, MessagePackSerializerOptions options)
		{
			if (value == null)
			{
				writer.WriteNil();
				return;
			}

			if (ScanError.SealedHeirs.TryGetValue(value.ErrorType, out Type type))
			{
				// Compression is switched off so the nested call writes the error inline and
				// uncompressed within the outer stream.
				MessagePackSerializer.Serialize(type, ref writer, value, options.WithResolver(ScanErrorFormatterResolver.Instance).WithCompression(MessagePackCompression.None));
			}
			else
			{
				throw new MessagePackSerializationException($"Can't find formatter for \"{value.ErrorType}\" scan error.");
			}
		}
	}
}

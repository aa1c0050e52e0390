/*
 * Serializes a Type as its assembly-qualified name string and resolves it back with Type.GetType.
 * The reading process must therefore be able to load that type's assembly, or it gets null instead
 * of a Type.
 */
using System;
using MessagePack;
using MessagePack.Formatters;

namespace Messages.Serialization.MessagePackFormatters.Common;

public sealed class SystemTypeFormatter : IMessagePackFormatter<Type>
{
	public Type Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
	{
		if (reader.TryReadNil())
		{
			return null;
		}

		string typeName = reader.ReadString();
		return typeName == null ? null : Type.GetType(typeName);
	}

	public void Serialize(ref MessagePackWriter writer, Type value, MessagePackSerializerOptions options)
	{
		if (value == null)
		{
			writer.WriteNil();
			return;
		}

		string typeName = value.AssemblyQualifiedName;
		writer.Write(typeName);
	}
}

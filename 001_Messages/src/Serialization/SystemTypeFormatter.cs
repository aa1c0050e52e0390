/*
 * Writes a Type as its assembly-qualified name string and reads it back by that name, with nil
 * standing for null.
 */
using MessagePack;
using MessagePack.Formatters;
using System;

namespace Messages.Serialization
{
    public sealed class SystemTypeFormatter : IMessagePackFormatter<Type>
    {
        public Type Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // Type.GetType returns null when no type matches the name, so an unresolvable name
            // yields null rather than an exception.
            return Type.GetType(reader.ReadString());
        }

        public void Serialize(ref MessagePackWriter writer, Type value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            writer.Write(value.AssemblyQualifiedName);
        }
    }
}

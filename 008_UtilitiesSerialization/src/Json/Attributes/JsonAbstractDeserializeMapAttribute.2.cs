/*
 * Attribute that stores a type given at construction in its public field.
 */
using System;

namespace Utilities.Serialization.Json.Attributes;

public class JsonAbstractDeserializeMapAttribute : Attribute
{
    public Type DeserializeType;

    public JsonAbstractDeserializeMapAttribute(Type deserializeType) => DeserializeType = deserializeType;
}

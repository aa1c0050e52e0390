/*
 * Attribute whose only state is a Type, stored in DeserializeType when the attribute is applied.
 */
using System;

namespace Utilities.Serialization.Json.Attributes
{
    public class JsonAbstractDeserializeMapAttribute : Attribute
    {
        public Type DeserializeType;

        public JsonAbstractDeserializeMapAttribute(Type deserializeType)
        {
            DeserializeType = deserializeType;
        }
    }
}

/*
 * Contract resolver that marks each property carrying JsonTraceIgnoreAttribute, looked up with
 * inheritance, as ignored, so the serializer neither writes nor reads it. Other properties keep
 * the default contract.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Linq;
using System.Reflection;
using Utilities.Serialization.Json.Attributes;

namespace Utilities.Serialization.Json.Resolvers;

public class JsonTraceIgnoreResolver : DefaultContractResolver
{
    protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
    {
        JsonProperty property = base.CreateProperty(member, memberSerialization);

        if (property.AttributeProvider is not null &&
            property.AttributeProvider.GetAttributes(typeof(JsonTraceIgnoreAttribute), true)
                .FirstOrDefault() as JsonTraceIgnoreAttribute is not null)
            property.Ignored = true;

        return property;
    }
}

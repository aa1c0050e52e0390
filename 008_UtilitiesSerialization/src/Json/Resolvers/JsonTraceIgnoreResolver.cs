/*
 * Resolver that builds every property contract as DefaultContractResolver does, then marks it
 * ignored when the member carries JsonTraceIgnoreAttribute, found with inherited lookup, so such
 * properties are skipped when serializing and deserializing.
 */
using System.Linq;
using System.Reflection;
using Utilities.Serialization.Json.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Utilities.Serialization.Json.Resolvers
{
    public class JsonTraceIgnoreResolver : DefaultContractResolver 
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty prop = base.CreateProperty(member, memberSerialization);
            // Properties without an attribute provider are left as the base built them.
            bool isIgnoredEditor = prop.AttributeProvider != null && prop.AttributeProvider.GetAttributes(typeof(JsonTraceIgnoreAttribute), true).FirstOrDefault() is JsonTraceIgnoreAttribute;

            if (isIgnoredEditor)
            {
                prop.Ignored = true;
            }

            return prop;
        }
    }
}

/*
 * Contract resolver, one instance per T created by a static holder on the first GetResolver call,
 * that drops type-level converters for every concrete type assignable to T while leaving abstract
 * and unrelated types to the default lookup.
 */
using Newtonsoft.Json.Serialization;
using System;

namespace Utilities.Serialization.MessagePack
{
    public sealed class BaseSpecifiedConcreteClassConverter<T> : DefaultContractResolver
    {
        private static class ContractResolverCache
        {
            internal static readonly BaseSpecifiedConcreteClassConverter<T> Resolver;

            static ContractResolverCache()
            {
                Resolver = new BaseSpecifiedConcreteClassConverter<T>();
            }
        }

        private BaseSpecifiedConcreteClassConverter() { }

        protected override Newtonsoft.Json.JsonConverter ResolveContractConverter(Type objectType)
        {
            // Returning null means no converter from a [JsonConverter] attribute is used for that
            // type.
            if (!objectType.IsAbstract && typeof(T).IsAssignableFrom(objectType))
            {
                return null;
            }

            return base.ResolveContractConverter(objectType);
        }

        public static BaseSpecifiedConcreteClassConverter<T> GetResolver()
        {
            return ContractResolverCache.Resolver;
        }
    }
}

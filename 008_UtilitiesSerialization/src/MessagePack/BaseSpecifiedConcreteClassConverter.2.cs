/*
 * Contract resolver that returns no contract converter for concrete types assignable to T. A
 * converter declared on the base type then applies only to T itself or abstract types, and
 * concrete ones get default handling. GetResolver returns one shared instance per T, created
 * lazily by the nested static class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Utilities.Serialization.MessagePack;

public sealed class BaseSpecifiedConcreteClassConverter<T> : DefaultContractResolver
{
    private static class ContractResolverCache
    {
        static ContractResolverCache()
        {
            Resolver = new BaseSpecifiedConcreteClassConverter<T>();
        }
        internal static readonly BaseSpecifiedConcreteClassConverter<T> Resolver;
    }
    private BaseSpecifiedConcreteClassConverter()
    {
    }
    protected override JsonConverter ResolveContractConverter(System.Type objectType)
    {
        if (!objectType.IsAbstract && typeof(T).IsAssignableFrom(objectType))
            return null;
        return base.ResolveContractConverter(objectType);
    }
    public static BaseSpecifiedConcreteClassConverter<T> GetResolver() => BaseSpecifiedConcreteClassConverter<T>.ContractResolverCache.Resolver;
}

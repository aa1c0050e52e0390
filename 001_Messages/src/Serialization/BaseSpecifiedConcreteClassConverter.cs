/*
 * Contract resolver for a serializer that handles concrete subtypes of T directly. For every
 * non-abstract type assignable to T it reports no converter, so a converter that hands work to
 * such a serializer is not re-entered; other types resolve as usual. One shared instance per T is
 * built lazily through a nested holder class.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Messages.Serialization
{
    public sealed class BaseSpecifiedConcreteClassConverter<T> : DefaultContractResolver
    {
        #region Constructors

        /// <summary>
        /// The private constructor leaves GetResolver as the only way to get an instance.
        /// </summary>
        private BaseSpecifiedConcreteClassConverter()
        {
        }
        #endregion

        #region Methods
        protected override JsonConverter ResolveContractConverter(Type objectType)
        {
            if (!objectType.IsAbstract && typeof(T).IsAssignableFrom(objectType))
            {
                return null; // pretend the converter is not specified (thus avoiding a stack overflow)
            }
            return base.ResolveContractConverter(objectType);
        }

        public static BaseSpecifiedConcreteClassConverter<T> GetResolver()
        {
            return ContractResolverCache.Resolver;
        }
        #endregion

        #region Types
        private static class ContractResolverCache
        {
            #region Fields
            /// <summary>
            /// Set once for each closed generic T, on the first access through GetResolver.
            /// </summary>
            internal static readonly BaseSpecifiedConcreteClassConverter<T> Resolver;
            #endregion

            #region Constructors

            // Explicit static constructor to tell C# compiler
            // not to mark type as beforefieldinit
            static ContractResolverCache()
            {
                Resolver = new BaseSpecifiedConcreteClassConverter<T>();
            }
            #endregion
        }
        #endregion
    }
}

/*
 * A Newtonsoft contract resolver with one shared static instance. Property creation defers
 * entirely to DefaultContractResolver, so the serialized properties are the default ones.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Messages.DataContracts.VFS.Infrastructure
{
	public class SerializeNodeWithoutMetadataContractResolver : DefaultContractResolver
	{
		/// <summary>
		/// Reusing one instance lets Newtonsoft keep its cached contracts instead of rebuilding
		/// them for each serializer.
		/// </summary>
		public static readonly SerializeNodeWithoutMetadataContractResolver Instance = new SerializeNodeWithoutMetadataContractResolver();
		private static Predicate<object> ShouldSerializeFalse = instance => false;

		protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
		{
			var property = base.CreateProperty(member, memberSerialization);
			return property;
		}
	}
}

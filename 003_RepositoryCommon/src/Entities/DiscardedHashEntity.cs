/*
 * Converts a HashItem to and from a Guid-keyed entity whose string Data holds the hash value,
 * mapping Id and Value both ways.
 */
using System;
using Messages.DataContracts.Issue;
using Repository.Common.Entities.Abstract;

namespace Repository.Common.Entities
{
    public sealed class DiscardedHashEntity : InternalEntity<Guid, string>
    {
		public HashItem ToObject()
		{
			return new HashItem(Id, Data);
		}

		public static DiscardedHashEntity FromObject(HashItem data)
		{
			var entity = new DiscardedHashEntity
			{
				Id = data.Id,
				Data = data.Value
			};

			return entity;
		}
	}
}

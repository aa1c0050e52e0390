/*
 * Maps per-project discarded hash rows. The Guid key is not marked Identity, so callers must set
 * it before inserting.
 */
using System;
using LinqToDB.Mapping;

namespace Repository.Sql.DbModel
{
	[Table(Name = "DiscardedHashEntity")]
	internal sealed class DbDiscardedHashEntity
	{
		[PrimaryKey]
		public Guid Id { get; set; }
		[Column]
		public Guid ProjectId { get; set; }
		[Column]
		public string Hash { get; set; }

		public static void InitModel(EntityMappingBuilder<DbDiscardedHashEntity> builder)
		{ }
	}
}

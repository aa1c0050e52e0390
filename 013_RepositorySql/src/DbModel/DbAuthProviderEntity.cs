/*
 * Maps authentication provider rows to and from AuthProviderEntity. An expression serves query
 * projections, its compiled delegate converts loaded rows, and ToDbConverter builds rows for
 * writes.
 */
namespace Repository.Sql.DbModel
{
	using System;
	using System.Linq.Expressions;
	using LinqToDB.Mapping;
	using Messages.DataContracts.Enums;
	[Table(Name = "AuthProviderEntity")]
	internal sealed class DbAuthProviderEntity
	{
		[PrimaryKey, Identity]
		public long Id { get; set; }

		[Column]
		public Guid SettingsId { get; set; }

		[Column]
		public string Name { get; set; }

		[Column]
		public AuthProviderScheme Scheme { get; set; }

		[Column]
		public bool Enabled { get; set; }

		/// <summary>
		/// This column is skipped on both insert and update. The date that ToDbConverter copies in
		/// is never sent, and the stored value comes from the database side.
		/// </summary>
		[Column(SkipOnInsert = true, SkipOnUpdate = true)]
		public DateTime CreatedDate { get; set; }

		/// <summary>
		/// This column is skipped only on insert. An update writes whatever the entity holds, so
		/// callers must set it before updating.
		/// </summary>
		[Column(SkipOnInsert = true)]
		public DateTime ModifiedDate { get; set; }

		public static void InitModel(EntityMappingBuilder<DbAuthProviderEntity> builder)
		{
		}

		public static readonly Expression<Func<DbAuthProviderEntity, AuthProviderEntity>>
			FromDbExpression = x => new AuthProviderEntity
			{
				Id = x.Id,
				Name = x.Name,
				Enabled = x.Enabled,
				Scheme = x.Scheme,
				CreatedDate = x.CreatedDate,
				ModifiedDate = x.ModifiedDate,
				SettingsId = x.SettingsId
			};

		public static readonly Func<DbAuthProviderEntity, AuthProviderEntity>
			FromDbConverter = FromDbExpression.Compile();

		public static DbAuthProviderEntity ToDbConverter(AuthProviderEntity x)
		{
			return new DbAuthProviderEntity()
			{
				Id = x.Id,
				Name = x.Name,
				Enabled = x.Enabled,
				Scheme = x.Scheme,
				CreatedDate = x.CreatedDate,
				ModifiedDate = x.ModifiedDate,
				SettingsId = x.SettingsId
			};
		}
	}
}

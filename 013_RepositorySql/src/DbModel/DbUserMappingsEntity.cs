/*
 * Maps rows of the UserMappingsEntity table to and from UserMappingsEntity objects for LinqToDB.
 * FromDbExpression is kept as an expression tree so a query can project rows straight into the
 * result type, and FromDbConverter is the same mapping compiled for rows already loaded.
 */
using System;
using System.Linq.Expressions;
using AI.Enterprise.Security.Entities;
using Messages.DataContracts.Enums;

namespace Repository.Sql.DbModel
{
	using LinqToDB.Mapping;

	[Table("UserMappingsEntity")]
	internal sealed class DbUserMappingsEntity
	{
		/// <summary>
		/// Marked as identity, so the database assigns the key on insert.
		/// </summary>
		[PrimaryKey, Identity]
		public long      Id            { get; set; }
		[Column] public long      AuthProviderId { get; set; }
		[Column] public UserMappingField   Field         { get; set; }
		[Column] public string    Value         { get; set; }

		#region Mapping

		public static readonly Expression<Func<DbUserMappingsEntity, UserMappingsEntity>> FromDbExpression = x => new UserMappingsEntity()
		{
			Id            = x.Id,
			Field         = x.Field,
			Value         = x.Value,
			AuthProviderId = x.AuthProviderId,
		};
		/// <summary>
		/// Compiled once when the type is initialized, so each conversion is a plain delegate call.
		/// </summary>
		public static readonly Func<DbUserMappingsEntity, UserMappingsEntity>              FromDbConverter  = FromDbExpression.Compile();

		public static void InitModel(EntityMappingBuilder<DbUserMappingsEntity> builder)
		{
		}

		#endregion

		/// <summary>
		/// Copies the same four fields back in the reverse direction, including Id.
		/// </summary>
		public static DbUserMappingsEntity ToDbConverter(UserMappingsEntity x) => new DbUserMappingsEntity()
		{
			Id            = x.Id,
			Field         = x.Field,
			Value         = x.Value,
			AuthProviderId = x.AuthProviderId,
		};
	}
}

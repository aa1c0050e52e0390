/*
 * Maps rows of the UserProjectSettingsEntity table, each a project id with two optional ids and a
 * pinned flag, to and from UserProjectSettingsEntity objects. FromDbExpression can be used inside
 * LinqToDB queries, and FromDbConverter is its compiled form for loaded rows.
 */
using System;
using System.Linq.Expressions;
using AI.Enterprise.Contracts;

namespace Repository.Sql.DbModel
{
	using LinqToDB.Mapping;

	[Table("UserProjectSettingsEntity")]
	internal sealed class DbUserProjectSettingsEntity
	{
		[Column] public Guid      ProjectId     { get; set; }
		/// <summary>
		/// UserId and AccessTokenId are nullable, so a row may hold either, both or neither, and
		/// every mapper passes nulls through unchanged.
		/// </summary>
		[Column] public Guid?     UserId        { get; set; }
		[Column] public Guid?     AccessTokenId { get; set; }
		[Column] public bool      IsPinned      { get; set; }

		#region Mapping

		public static readonly Expression<Func<DbUserProjectSettingsEntity, UserProjectSettingsEntity>> FromDbExpression = x => new UserProjectSettingsEntity()
		{
			UserId        = x.UserId,
			ProjectId     = x.ProjectId,
			AccessTokenId = x.AccessTokenId,
			IsPinned      = x.IsPinned,
		};
		/// <summary>
		/// Built from the same expression, so both read paths stay identical.
		/// </summary>
		public static readonly Func<DbUserProjectSettingsEntity, UserProjectSettingsEntity>              FromDbConverter  = FromDbExpression.Compile();

		public static void InitModel(EntityMappingBuilder<DbUserProjectSettingsEntity> builder)
		{
		}

		#endregion

		/// <summary>
		/// Builds a new row object from the contract for writes, copying all four fields.
		/// </summary>
		public static DbUserProjectSettingsEntity ToDbConverter(UserProjectSettingsEntity x) => new DbUserProjectSettingsEntity()
		{
			UserId        = x.UserId,
			ProjectId     = x.ProjectId,
			AccessTokenId = x.AccessTokenId,
			IsPinned      = x.IsPinned,
		};
	}
}

/*
 * Maps access token rows to and from the AccessToken security type. The expression form lets
 * LinqToDB turn the projection into SQL inside queries, and its compiled delegate, built once,
 * converts rows already in memory. ToDbConverter builds a row for writes.
 */
using System;
using System.Linq.Expressions;
using AI.Enterprise.Security.Entities;
using LinqToDB.Mapping;

namespace Repository.Sql.DbModel
{
	[Table("AccessTokenEntity")]
	internal sealed class DbAccessTokenEntity
	{
		/// <summary>
		/// Identity marks the Guid key as generated by the database, so LinqToDB leaves it out of
		/// inserts.
		/// </summary>
		[PrimaryKey, Identity]
		public Guid Id { get; set; }
		[Column]
		public string Name { get; set; }
		[Column]
		public string Key { get; set; }
		[Column]
		public DateTime ExpiresDateTime { get; set; }
		[Column]
		public DateTime CreatedDateTime { get; set; }
		[Column]
		public Guid UserCreatorId { get; set; }
		[Column]
		public AccessTokenScopeType Scopes { get; set; }
		/// <summary>
		/// Neither converter copies this column, so a row built by ToDbConverter always has false
		/// here.
		/// </summary>
		[Column]
		public bool IsRevoked { get; set; }

		public static void InitModel(EntityMappingBuilder<DbAccessTokenEntity> builder)
		{ }

		public static readonly Expression<Func<DbAccessTokenEntity, AccessToken>>
			FromDbExpression = x => new AccessToken
			{
				Id = x.Id,
				Key = x.Key,
				Name = x.Name,
				Scopes = x.Scopes,
				CreatedDateTime = x.CreatedDateTime,
				ExpiresDateTime = x.ExpiresDateTime,
				UserCreatorId = x.UserCreatorId
			};

		public static readonly Func<DbAccessTokenEntity, AccessToken>
			FromDbConverter = FromDbExpression.Compile();

		public static DbAccessTokenEntity ToDbConverter(AccessToken x)
		{
			return new DbAccessTokenEntity()
			{
				Id = x.Id,
				Key = x.Key,
				Name = x.Name,
				Scopes = x.Scopes,
				CreatedDateTime = x.CreatedDateTime,
				ExpiresDateTime = x.ExpiresDateTime,
				UserCreatorId = x.UserCreatorId
			};
		}
	}
}

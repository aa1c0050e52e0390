/*
 * Maps the GlobalMemberEntity table row that ties a user to a role, and converts it to and from
 * the GlobalMember contract. Reads can use FromDbExpression inside a LinqToDB query, where the
 * projection is translated to SQL, or FromDbConverter on rows already in memory. Writes use
 * ToDbConverter, which copies the same four values back.
 */
using Repository.Sql.EntitySource;
using AI.Enterprise.Security.Entities;
using Messages.DataContracts.Enums;

using LinqToDB.Mapping;
using System;
using System.Linq.Expressions;

namespace Repository.Sql
{
    namespace DbModel
    {
        [Table(Name = "GlobalMemberEntity")]
        internal sealed class DbGlobalMemberEntity
        {
            /// <summary>
            /// This is kept as an expression tree rather than a delegate so that LinqToDB can
            /// translate it. The User and Role navigation properties are not read, so the
            /// projection needs no join.
            /// </summary>
            public static readonly Expression<Func<DbGlobalMemberEntity, GlobalMember>> FromDbExpression = x => new GlobalMember
            {
                Id = x.Id,
                AssignedBy = x.AssignedBy,
                RoleId = x.RoleId,
                UserId = x.UserId
            };

            /// <summary>
            /// The expression is compiled once when the type is initialized, and the same mapping
            /// is reused for in-memory conversion.
            /// </summary>
            public static readonly Func<DbGlobalMemberEntity, GlobalMember> FromDbConverter = FromDbExpression.Compile();

            [PrimaryKey, Identity]
            public long Id { get; set; }

            [Column]
            public Guid UserId { get; set; }

            [Column]
            public long RoleId { get; set; }

            [Column]
            public RoleAssignedBy AssignedBy { get; set; }

            [Association(ThisKey = nameof(UserId), OtherKey = nameof(DbUserEntity.Id))]
            public DbUserEntity User { get; set; }

            [Association(ThisKey = nameof(RoleId), OtherKey = nameof(DbRoleEntity.Id))]
            public DbRoleEntity Role { get; set; }

            public static void InitModel(EntityMappingBuilder<DbGlobalMemberEntity> builder)
            {
            }

            public static DbGlobalMemberEntity ToDbConverter(GlobalMember x) => new DbGlobalMemberEntity
            {
                Id = x.Id,
                AssignedBy = x.AssignedBy,
                RoleId = x.RoleId,
                UserId = x.UserId
            };
        }
    }
}

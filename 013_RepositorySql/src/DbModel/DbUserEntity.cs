/*
 * Maps the user table for linq2db: besides plain columns it declares associations to the auth
 * provider and the global member row, converts a row to UserEntity through an expression that can
 * run inside a query or, compiled, on loaded rows, and converts back for writing. Its InitModel
 * registers enum conversions on the shared default mapping schema, which every context using that
 * schema then sees.
 */
using System.Linq.Expressions;
using AI.Enterprise.Security.Entities;
using LinqToDB.Mapping;

namespace Repository.Sql.DbModel
{
    [Table(Name = "UserEntity")]
    internal sealed class DbUserEntity
    {
        /// <summary>
        /// Identity column: the database generates the Guid, and InsertWithIdentity returns it.
        /// </summary>
        [PrimaryKey, Identity]
        public Guid Id { get; set; }

        [Column] public string Name { get; set; }
        [Column] public string Email { get; set; }
        [Column] public string Login { get; set; }
        [Column] public bool IsActive { get; set; }
        [Column] public bool IsExternal { get; set; }
        [Column] public bool IsRoot { get; set; }
        [Column] public bool NeedChangePassword { get; set; }
        [Column] public long? AuthProviderId { get; set; }
        [Column] public DateTime? LastLoginDate { get; set; }

        /// <summary>
        /// SkipOnInsert leaves ModifiedDate out of the INSERT, so a new row's value comes from the
        /// database side; updates still write it.
        /// </summary>
        [Column(SkipOnInsert = true)]
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// A null AuthProviderId means no provider, and the projection below then yields a null
        /// AuthProvider.
        /// </summary>
        [Association(ThisKey = nameof(AuthProviderId), OtherKey = nameof(DbAuthProviderEntity.Id))]
        public DbAuthProviderEntity AuthProvider { get; set; }

        /// <summary>
        /// The role the user holds by hand (AssignedBy Member) at the global level, if any.
        /// </summary>
        [Association(ThisKey = nameof(Id), OtherKey = nameof(DbGlobalMemberEntity.UserId))]
        public DbGlobalMemberEntity GlobalMember { get; set; }

        /// <summary>
        /// Used inside a query, the AuthProvider access becomes a join on AuthProviderId;
        /// GlobalMember is not projected.
        /// </summary>
        public static readonly Expression<Func<DbUserEntity, UserEntity>> FromDbExpression = x => new UserEntity
        {
            Id = x.Id,
            Name = x.Name,
            Email = x.Email,
            Login = x.Login,
            IsActive = x.IsActive,
            IsExternal = x.IsExternal,
            IsRoot = x.IsRoot,
            NeedChangePassword = x.NeedChangePassword,
            LastLoginDate = x.LastLoginDate,
            ModifiedDate = x.ModifiedDate,
            AuthProvider = x.AuthProvider == null ? null : new AuthProviderEntity
            {
                Id = x.AuthProvider.Id,
                Name = x.AuthProvider.Name,
                Enabled = x.AuthProvider.Enabled,
                Scheme = x.AuthProvider.Scheme,
                CreatedDate = x.AuthProvider.CreatedDate,
                ModifiedDate = x.AuthProvider.ModifiedDate,
                SettingsId = x.AuthProvider.SettingsId
            }
        };

        /// <summary>
        /// Compiled once when the type is initialized, so code holding rows in memory shares the
        /// exact same mapping.
        /// </summary>
        public static readonly Func<DbUserEntity, UserEntity> FromDbConverter = FromDbExpression.Compile();

        /// <summary>
        /// The enums PermissionType, AuthProviderScheme and ChangeObjectType name no members, so
        /// linq2db cannot map their column values by itself: these converters pass the numbers
        /// through, for every table that has such a column.
        /// </summary>
        public static void InitModel(EntityMappingBuilder<DbUserEntity> builder)
        {
            PassNumbers<AI.Domain.Permission.PermissionType>(x => (AI.Domain.Permission.PermissionType)x, x => (int)x);
            PassNumbers<AI.Domain.ExternalAuth.Enums.AuthProviderScheme>(x => (AI.Domain.ExternalAuth.Enums.AuthProviderScheme)x, x => (int)x);
            PassNumbers<AI.Domain.ChangeHistory.ChangeObjectType>(x => (AI.Domain.ChangeHistory.ChangeObjectType)x, x => (int)x);
            // AccessTokenScopeType gets the same pass-through as the three enums above.
            PassNumbers<AccessTokenScopeType>(x => (AccessTokenScopeType)x, x => (int)x);
        }

        private static void PassNumbers<TEnum>(Expression<Func<int, TEnum>> fromDb, Expression<Func<TEnum, int>> toDb)
            where TEnum : struct, Enum
        {
            // Both directions are plain casts, so a stored 7 becomes (TEnum)7 even when no member
            // has that value.
            MappingSchema.Default.SetConvertExpression(fromDb);
            MappingSchema.Default.SetConvertExpression(toDb);
            // The default is the enum value whose number is 0, and columns of the type are
            // declared as Int32.
            MappingSchema.Default.SetDefaultValue(typeof(TEnum), default(TEnum));
            MappingSchema.Default.SetDataType(typeof(TEnum), LinqToDB.DataType.Int32);
        }

        /// <summary>
        /// Only the provider's Id is written, as AuthProviderId, null without a provider;
        /// navigation properties stay unset.
        /// </summary>
        public static DbUserEntity ToDbConverter(UserEntity x) => new DbUserEntity
        {
            Id = x.Id,
            Name = x.Name,
            Email = x.Email,
            Login = x.Login,
            IsActive = x.IsActive,
            IsExternal = x.IsExternal,
            IsRoot = x.IsRoot,
            NeedChangePassword = x.NeedChangePassword,
            AuthProviderId = x.AuthProvider?.Id,
            LastLoginDate = x.LastLoginDate,
            ModifiedDate = x.ModifiedDate
        };
    }
}

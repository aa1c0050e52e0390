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

        [Column(SkipOnInsert = true)]
        public DateTime ModifiedDate { get; set; }

        [Association(ThisKey = nameof(AuthProviderId), OtherKey = nameof(DbAuthProviderEntity.Id))]
        public DbAuthProviderEntity AuthProvider { get; set; }

        /// <summary>
        /// The role the user holds by hand (AssignedBy Member) at the global level, if any.
        /// </summary>
        [Association(ThisKey = nameof(Id), OtherKey = nameof(DbGlobalMemberEntity.UserId))]
        public DbGlobalMemberEntity GlobalMember { get; set; }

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

        public static readonly Func<DbUserEntity, UserEntity> FromDbConverter = FromDbExpression.Compile();

        public static void InitModel(EntityMappingBuilder<DbUserEntity> builder)
        {
        }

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

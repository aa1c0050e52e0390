/*
 * Maps project membership, per-project role permissions, report templates, roles, role mappings
 * and rule sets between LinqToDB table rows and the message data contracts. Each mapped class
 * pairs its column properties with a FromDbExpression that LinqToDB can translate into a query
 * projection. A FromDbConverter compiled from that same expression is kept for rows already in
 * memory, and ToDbConverter builds a row from a contract for writes. InitModel is a hook that
 * receives each entity's mapping builder and currently adds nothing.
 */
using System;
using System.Linq.Expressions;
using AI.Enterprise.Security.Entities;
using LinqToDB.Mapping;
using Messages.DataContracts;
using Messages.DataContracts.Enums;

namespace Repository.Sql.DbModel
{
    /// <summary>
    /// One row links a user to a project under a role, recording how the role was assigned.
    /// </summary>
    [Table(Name = "ProjectMemberEntity")]
    internal sealed class DbProjectMemberEntity
    {
        /// <summary>
        /// Identity tells LinqToDB that the database generates this key, so the Id copied in by
        /// ToDbConverter is only meaningful for updates of existing rows.
        /// </summary>
        [PrimaryKey]
        [Identity]
        public long Id { get; set; }

        [Column]
        public Guid ProjectId { get; set; }

        [Column]
        public Guid UserId { get; set; }

        [Column]
        public long RoleId { get; set; }

        [Column]
        public RoleAssignedBy AssignedBy { get; set; }

        /// <summary>
        /// Associations act as joins on the named keys and are only populated when a query asks for
        /// them; none of the projections below read them.
        /// </summary>
        [Association(ThisKey = nameof(RoleId),  OtherKey = nameof(DbRoleEntity.Id))]
        public DbRoleEntity Role { get; set; }
        
        [Association(ThisKey = nameof(UserId),  OtherKey = nameof(DbUserEntity.Id))]
        public DbUserEntity User { get; set; }
        
        [Association(ThisKey = nameof(ProjectId),  OtherKey = nameof(DbProjectEntity.Id))]
        public DbProjectEntity Project { get; set; }

        /// <summary>
        /// Kept as an expression tree rather than a delegate so a Select using it becomes SQL,
        /// fetching only the five mapped columns.
        /// </summary>
        public static readonly Expression<Func<DbProjectMemberEntity, ProjectMember>> FromDbExpression =
            x => new ProjectMember{
                Id = x.Id,
                AssignedBy = x.AssignedBy,
                ProjectId = x.ProjectId,
                RoleId = x.RoleId,
                UserId = x.UserId
            };

        /// <summary>
        /// Static fields initialise in textual order, so this line must stay below
        /// FromDbExpression; moved above, it would compile a null expression and the type
        /// initializer would throw.
        /// </summary>
        public static readonly Func<DbProjectMemberEntity, ProjectMember> FromDbConverter = FromDbExpression.Compile();

        public static void InitModel(EntityMappingBuilder<DbProjectMemberEntity> builder)
        {
        }

        /// <summary>
        /// Copies the same five fields as the read projection, so a ProjectMember round-trips
        /// through this class without loss.
        /// </summary>
        public static DbProjectMemberEntity ToDbConverter(ProjectMember x) =>
            new DbProjectMemberEntity
            {
                Id = x.Id,
                AssignedBy = x.AssignedBy,
                ProjectId = x.ProjectId,
                RoleId = x.RoleId,
                UserId = x.UserId
            };
    }

    /// <summary>
    /// Stores the permission set a role holds within one project, separate from the role's own
    /// Permissions column.
    /// </summary>
    [Table(Name = "ProjectPermissionsEntity")]
    internal sealed class DbProjectPermissionsEntity
    {
        [PrimaryKey]
        [Identity]
        public long Id { get; set; }

        [Column]
        public Guid ProjectId { get; set; }

        [Column]
        public long RoleId { get; set; }

        [Column]
        public PermissionType Permissions { get; set; }

        [Association(ThisKey = nameof(RoleId),  OtherKey = nameof(DbRoleEntity.Id))]
        public DbRoleEntity Role { get; set; }

        [Association(ThisKey = nameof(ProjectId),  OtherKey = nameof(DbProjectEntity.Id))]
        public DbProjectEntity Project { get; set; }

        /// <summary>
        /// The Role and Project associations are left out, so the contract carries only the foreign
        /// key values.
        /// </summary>
        public static readonly Expression<Func<DbProjectPermissionsEntity, ProjectPermissions>> FromDbExpression =
            x => new ProjectPermissions{
                Id = x.Id,
                ProjectId = x.ProjectId,
                RoleId = x.RoleId,
                Permissions = x.Permissions
            };

        public static readonly Func<DbProjectPermissionsEntity, ProjectPermissions> FromDbConverter = FromDbExpression.Compile();

        public static void InitModel(EntityMappingBuilder<DbProjectPermissionsEntity> builder)
        {
        }

        public static DbProjectPermissionsEntity ToDbConverter(ProjectPermissions x) =>
            new DbProjectPermissionsEntity
            {
                Id = x.Id,
                ProjectId = x.ProjectId,
                RoleId = x.RoleId,
                Permissions = x.Permissions
            };

    }

    /// <summary>
    /// Unlike the long identity keys, this Guid key is not marked Identity, so the caller must
    /// supply Id before inserting.
    /// </summary>
    [Table(Name = "ReportTemplateEntity")]
    internal sealed class DbReportTemplateEntity
    {
        [PrimaryKey]
        public Guid Id { get; set; }

        [Column]
        public string Name { get; set; }
        
        [Column]
        public string CompressedData { get; set; }

        [Column]
        public bool IsReadOnly { get; set; }
        
        [Column]
        public bool IsFavorite { get; set; }
        
        [Column]
        public ReportType Type { get; set; }

        [Column]
        public string OutputFileName { get; set; }
        
        /// <summary>
        /// Nullable, so a template can be stored with no creating user.
        /// </summary>
        [Column]
        public Guid? UserCreatorId { get; set; }

        /// <summary>
        /// Skipped on both insert and update, so LinqToDB never writes this column and its value
        /// can only come from the database; the CreationDate that ToDbConverter copies is ignored
        /// on save.
        /// </summary>
        [Column(SkipOnInsert = true, SkipOnUpdate = true)]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// ReportTemplate receives its Id through its constructor, while the other fields are set
        /// by the initializer.
        /// </summary>
        public static readonly Expression<Func<DbReportTemplateEntity, ReportTemplate>> FromDbExpression =
            x => new ReportTemplate(x.Id){
                CompressedData = x.CompressedData,
                Name = x.Name,
                Type = x.Type,
                IsFavorite = x.IsFavorite,
                IsReadOnly = x.IsReadOnly,
                OutputFileName = x.OutputFileName,
                UserCreatorId = x.UserCreatorId,
                CreationDate = x.CreationDate
            };

        public static readonly Func<DbReportTemplateEntity, ReportTemplate> FromDbConverter = FromDbExpression.Compile();

        public static void InitModel(EntityMappingBuilder<DbReportTemplateEntity> builder)
        {
        }

        /// <summary>
        /// CompressedData is copied as the stored string; no compression or decompression happens
        /// in this mapping.
        /// </summary>
        public static DbReportTemplateEntity ToDbConverter(ReportTemplate x) =>
            new DbReportTemplateEntity
            {
                Id = x.Id,
                CompressedData = x.CompressedData,
                Name = x.Name,
                Type = x.Type,
                IsFavorite = x.IsFavorite,
                IsReadOnly = x.IsReadOnly,
                OutputFileName = x.OutputFileName,
                UserCreatorId = x.UserCreatorId,
                CreationDate = x.CreationDate
            };
    }
    
    /// <summary>
    /// A role row carries its own permission set and the IsAdmin and IsGlobal flags, which are
    /// mapped straight across in both directions.
    /// </summary>
    [Table(Name = "RoleEntity")]
    internal sealed class DbRoleEntity
    {
        [PrimaryKey]
        [Identity]
        public long Id { get; set; }

        [Column]
        public string Name { get; set; }

        [Column]
        public bool IsAdmin { get; set; }

        [Column]
        public bool IsGlobal { get; set; }

        [Column]
        public PermissionType Permissions { get; set; }

        public static readonly Expression<Func<DbRoleEntity, Role>> FromDbExpression =
            x => new Role {
                Id = x.Id,
                Name = x.Name,
                Permissions = x.Permissions,
                IsAdmin = x.IsAdmin,
                IsGlobal = x.IsGlobal
            };

        public static readonly Func<DbRoleEntity, Role> FromDbConverter = FromDbExpression.Compile();

        public static void InitModel(EntityMappingBuilder<DbRoleEntity> builder)
        {
        }

        public static DbRoleEntity ToDbConverter(Role x) =>
            new DbRoleEntity
            {
                Id = x.Id,
                Name = x.Name,
                Permissions = x.Permissions,
                IsAdmin = x.IsAdmin,
                IsGlobal = x.IsGlobal
            };
    }

    /// <summary>
    /// Each row ties an auth provider's Field and Values pair to an optional global role, held as
    /// plain columns without associations.
    /// </summary>
    [Table(Name = "RoleMappingsEntity")]
    internal sealed class DbRoleMappingsEntity
    {
        [PrimaryKey]
        [Identity]
        public long Id { get; set; }

        [Column]
        public long AuthProviderId { get; set; }

        [Column]
        public string Field { get; set; }

        [Column]
        public string Values { get; set; }

        /// <summary>
        /// Nullable, so a mapping may point at no global role; the null is preserved in both
        /// directions.
        /// </summary>
        [Column]
        public long? GlobalRoleId { get; set; }

        public static readonly Expression<Func<DbRoleMappingsEntity, RoleMappingsEntity>> FromDbExpression =
            x => new RoleMappingsEntity {
                Id = x.Id,
                Field = x.Field,
                Values = x.Values,
                AuthProviderId = x.AuthProviderId,
                GlobalRoleId = x.GlobalRoleId
            };

        public static readonly Func<DbRoleMappingsEntity, RoleMappingsEntity> FromDbConverter = FromDbExpression.Compile();
        public static void InitModel(EntityMappingBuilder<DbRoleMappingsEntity> builder)
        {
        }

        public static DbRoleMappingsEntity ToDbConverter(RoleMappingsEntity x) =>
            new DbRoleMappingsEntity
            {
                Id = x.Id,
                Field = x.Field,
                Values = x.Values,
                AuthProviderId = x.AuthProviderId,
                GlobalRoleId = x.GlobalRoleId
            };
    }
    
    /// <summary>
    /// Holds one Rules string per ScanAppType, because the enum itself is the primary key, so there
    /// is at most one row for each enum value.
    /// </summary>
    [Table(Name = "SastRulesEntity")]
    internal sealed class DbSastRulesEntity
    {
        /// <summary>
        /// Unlike the other classes, this one defines no converters, so callers read and write the
        /// entity directly.
        /// </summary>
        [PrimaryKey]
        public ScanAppType Id { get; set; }

        [Column]
        public string Rules { get; set; }

        public static void InitModel(EntityMappingBuilder<DbSastRulesEntity> builder)
        {
        }
    }

}

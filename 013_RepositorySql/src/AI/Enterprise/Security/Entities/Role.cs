using AI.Domain.Permission;

namespace AI.Enterprise.Security.Entities
{
    /// <summary>
    /// A role as RoleRepository stores it; it is the AI.Domain.Permission.Role the role contracts name.
    /// </summary>
    public class Role : AI.Domain.Permission.Role
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public PermissionType Permissions { get; set; }
        public bool IsAdmin { get; set; }
        public bool IsGlobal { get; set; }
    }

    /// <summary>
    /// A user's global role, as GlobalMemberRepository stores it.
    /// </summary>
    public class GlobalMember : AI.Domain.Permission.GlobalMember
    {
        public long Id { get; set; }
        public Guid UserId { get; set; }
        public long RoleId { get; set; }
        public RoleAssignedBy AssignedBy { get; set; }
    }

    /// <summary>
    /// A user's role in one project, as ProjectMemberRepository stores it.
    /// </summary>
    public class ProjectMember : AI.Domain.Permission.ProjectMember
    {
        public long Id { get; set; }
        public Guid ProjectId { get; set; }
        public Guid UserId { get; set; }
        public long RoleId { get; set; }
        public RoleAssignedBy AssignedBy { get; set; }
    }

    /// <summary>
    /// The permissions a role grants in one project.
    /// </summary>
    public class ProjectPermissions : AI.Domain.Permission.ProjectPermissions
    {
        public long Id { get; set; }
        public Guid ProjectId { get; set; }
        public long RoleId { get; set; }
        public PermissionType Permissions { get; set; }
    }
}

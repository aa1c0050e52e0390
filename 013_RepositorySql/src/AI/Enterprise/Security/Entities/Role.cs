namespace AI.Enterprise.Security.Entities
{
    /// <summary>
    /// A role as RoleRepository stores it; it is the AI.Domain.Permission.Role the role contracts name.
    /// </summary>
    public class Role : AI.Domain.Permission.Role
    {
    }

    /// <summary>
    /// A user's global role, as GlobalMemberRepository stores it.
    /// </summary>
    public class GlobalMember : AI.Domain.Permission.GlobalMember
    {
    }

    /// <summary>
    /// A user's role in one project, as ProjectMemberRepository stores it.
    /// </summary>
    public class ProjectMember : AI.Domain.Permission.ProjectMember
    {
    }

    /// <summary>
    /// The permissions a role grants in one project.
    /// </summary>
    public class ProjectPermissions : AI.Domain.Permission.ProjectPermissions
    {
    }
}

namespace AI.Domain.User;

/// <summary>
/// A user with their memberships, as IMemberRepository stores and returns it. An Id of zero in a
/// member info marks a membership still to be added.
/// </summary>
public class UserInfo
{
    public UserInfo(Guid userId, GlobalMemberInfo globalMemberInfo, IReadOnlyCollection<ProjectMemberInfo> projectMemberInfos)
    {
        UserId = userId;
        GlobalMemberInfo = globalMemberInfo;
        ProjectMemberInfos = projectMemberInfos ?? Array.Empty<ProjectMemberInfo>();
    }

    public Guid UserId { get; }
    public GlobalMemberInfo GlobalMemberInfo { get; set; }
    public IReadOnlyCollection<ProjectMemberInfo> ProjectMemberInfos { get; set; }
    public string Email { get; set; }
    public string Name { get; set; }
    public bool IsActive { get; set; }
}

public class GlobalMemberInfo
{
    public GlobalMemberInfo(long id, long roleId)
    {
        Id = id;
        RoleId = roleId;
    }

    public long Id { get; set; }
    public long RoleId { get; set; }
}

public class ProjectMemberInfo
{
    public ProjectMemberInfo(long id, long roleId, Guid projectId, string projectName)
    {
        Id = id;
        RoleId = roleId;
        ProjectId = projectId;
        ProjectName = projectName;
    }

    public long Id { get; set; }
    public long RoleId { get; set; }
    public Guid ProjectId { get; set; }
    public string ProjectName { get; set; }
}

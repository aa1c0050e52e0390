namespace AI.Enterprise.Security.Projections
{
    /// <summary>
    /// A user with their global and project roles, as MemberRepository reads and saves them. An Id
    /// of zero in a member info marks a membership still to be added.
    /// </summary>
    public class UserInfo : AI.Domain.User.UserInfo
    {
        public UserInfo(Guid userId, AI.Domain.User.GlobalMemberInfo globalMemberInfo, IReadOnlyCollection<AI.Domain.User.ProjectMemberInfo> projectMemberInfos)
            : base(userId, globalMemberInfo, projectMemberInfos)
        {
        }
    }

    public class GlobalMemberInfo : AI.Domain.User.GlobalMemberInfo
    {
        public GlobalMemberInfo(long id, long roleId) : base(id, roleId)
        {
        }
    }

    public class ProjectMemberInfo : AI.Domain.User.ProjectMemberInfo
    {
        public ProjectMemberInfo(long id, long roleId, Guid projectId, string projectName) : base(id, roleId, projectId, projectName)
        {
        }
    }
}

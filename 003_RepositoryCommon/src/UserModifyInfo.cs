/*
 * Groups global and project member entries by MemberAction; either dictionary may be null.
 */
using AI.Domain.Permission;

namespace Repository.Common;

public struct UserModifyInfo
{
    public IReadOnlyDictionary<MemberAction, GlobalMember>? GlobalMember { get; set; }
    
    public IReadOnlyDictionary<MemberAction, IReadOnlyCollection<ProjectMember>>? ProjectMembers { get; set; }
}

namespace AI.Domain.Permission;

/// <summary>
/// What saving or removing a user did to a membership (UserModifyInfo groups the changes by it).
/// </summary>
public enum MemberAction
{
    Added,
    Updated,
    Removed,
}

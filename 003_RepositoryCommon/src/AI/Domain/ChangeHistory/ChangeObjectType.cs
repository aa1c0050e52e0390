namespace AI.Domain.ChangeHistory;

/// <summary>
/// The kind of object a project change history row is about.
/// </summary>
public enum ChangeObjectType
{
}

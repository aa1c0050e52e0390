namespace AI.Domain.Permission
{
    /// <summary>
    /// A permission of a user or role. The messages only carry the values; no code here names one.
    /// </summary>
    public enum PermissionType
    {
    }
}

/*
 * Byte-backed lifetime statuses for a VFS node, numbered 0 (New) through 5 (IncludeChanged).
 */
namespace Messages.DataContracts.VFS.Enums
{
    public enum LifeTimeStatus : byte
    {
        New,
        Changed,
        DependencyChanged,
        Removed,
        Actual,
        IncludeChanged
    }
}

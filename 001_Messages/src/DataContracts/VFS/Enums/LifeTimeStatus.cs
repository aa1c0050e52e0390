/*
 * Byte-sized lifetime state of a node, with explicit values 0 to 5 that fix its encoding.
 */
namespace Messages.DataContracts.VFS.Enums
{
    public enum LifeTimeStatus : byte
    {
        New = 0,
        Changed = 1,
        DependencyChanged = 2,
        Removed = 3,
        Actual = 4,
        IncludeChanged = 5
    }
}

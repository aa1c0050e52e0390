/*
 * Byte-backed node kinds, 0 (Unknown) to 7; values follow declaration order, so inserting a member
 * renumbers every later one.
 */
namespace Messages.DataContracts.VFS.Enums
{
    public enum NodeType : byte
    {
        Unknown,
        File,
        Folder,
        FileWithEntry,
        VirtualFolder,
        FileWithDecompiledData,
        DecompiledData,
        FileWithDownloadedDependency
    }
}

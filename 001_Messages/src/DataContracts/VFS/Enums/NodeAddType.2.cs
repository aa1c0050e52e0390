/*
 * Byte-backed kinds of VFS node addition, numbered 0 (FolderEntryData) through 5
 * (DownloadedDependency) in declaration order.
 */
namespace Messages.DataContracts.VFS.Enums
{
    public enum NodeAddType : byte
    {
        FolderEntryData,
        DecompiledData,
        UnpackedData,
        VirtualFolder,
        Removed,
        DownloadedDependency
    }
}

namespace Messages.DataContracts.VFS.Enums
{
    /// <summary>
    /// Not flags: 0x3 is FileWithEntry, not File combined with Folder.
    /// </summary>
    public  enum NodeType : byte
    {
        Unknown = 0x0,
        File = 0x1,
        Folder = 0x2,
        FileWithEntry = 0x3,
        VirtualFolder = 0x4,
        FileWithDecompiledData = 0x5,
        DecompiledData = 0x6,
        FileWithDownloadedDependency = 0x7,
        FileEntry = 0x8
    }
}

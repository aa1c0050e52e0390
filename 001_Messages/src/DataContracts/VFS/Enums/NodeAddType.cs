namespace Messages.DataContracts.VFS.Enums
{
    /// <summary>
    /// Type of VFS-node add event:
    /// <br/>FolderEntryData - node added by analyzing folder in the file system;
    /// <br/>DecompiledData - node added by process "Decompiler"
    /// <br/>UnpackedData - node added by process "Unpacker"
    /// <br/>VirtualFolder - virtual node added by process "Virtual nodes builder"
    /// <br/>Removed - node has been removed because of remove-event from file system
    /// <br/>DownloadedDependency - node with downloaded dependency added by process "DependencyCollector"
    /// </summary>
    public enum NodeAddType : byte
    {
        /// <summary>
        /// Implicit values 0 to 5 in declaration order are serialized as numbers, so add new
        /// members at the end.
        /// </summary>
        FolderEntryData,
        DecompiledData,
        UnpackedData,
        VirtualFolder,
        Removed,
        DownloadedDependency,

        /// <summary>
        /// Later revisions name FolderEntryData FolderEntry, and add kinds for imported,
        /// plugin-made and analyzer-made nodes.
        /// </summary>
        FolderEntry = FolderEntryData,
        Added = 6,
        FileContent,
        Plugin,
        Import,
        SigmaAnalysis,
        SigmaAnalyzerBin,
        SigmaAnalyzerVuxClasses,
        JSASTData
    }
}

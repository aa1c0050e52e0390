/*
 * Byte-backed record of how a node entered the virtual file system, numbered FolderEntryData=0
 * through DownloadedDependency=5.
 */
#region Usings

using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

#endregion

namespace Messages.DataContracts.VFS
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

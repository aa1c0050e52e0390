/*
 * Byte-backed kinds of virtual file system node. Unknown=0 is also what an unassigned field holds,
 * and FileWithDownloadedDependency=7 is the last value.
 */
#region Usings

using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

#endregion

namespace Messages.DataContracts.VFS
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

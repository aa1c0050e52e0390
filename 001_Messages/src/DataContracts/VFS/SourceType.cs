/*
 * Byte-backed kind of scan source; Empty=0 is what an unset field holds, and SourceControl is 3.
 */
#region Usings

using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

#endregion

namespace Messages.DataContracts.VFS
{
    public enum SourceType : byte
    {
        Empty,
        File,
        Folder,
        SourceControl
    }
}

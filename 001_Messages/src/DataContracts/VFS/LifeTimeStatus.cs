/*
 * Byte-backed lifetime states of a virtual file system node, numbered by declaration order from
 * New=0 to IncludeChanged=5.
 */
#region Usings

using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

#endregion

namespace Messages.DataContracts.VFS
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

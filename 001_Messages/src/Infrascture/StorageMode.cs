/*
 * Byte-backed choice of storage backend: NoSql is 0 and therefore the default, and Sql is 1.
 */
#region Usings

using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

#endregion

namespace Messages.Infrascture
{
    public enum StorageMode : byte
    {
        NoSql,
        Sql,
    }
}

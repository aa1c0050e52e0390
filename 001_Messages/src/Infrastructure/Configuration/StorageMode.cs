/*
 * Byte-sized choice of storage backend: NoSql (0) or Sql (1).
 */
namespace Messages.Infrastructure.Configuration
{
    public enum StorageMode : byte
    {
        NoSql,
        Sql
    }
}

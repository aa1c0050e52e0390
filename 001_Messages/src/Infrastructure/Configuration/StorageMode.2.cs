/*
 * Byte-backed storage choice: NoSql is 0 and therefore the default, Sql is 1.
 */
namespace Messages.Infrastructure.Configuration
{
    public enum StorageMode : byte
    {
        NoSql,
        Sql
    }
}

/*
 * Full or incremental scan; Full, value zero, is the default.
 */
namespace AI.Domain.Scan.Enums
{
    public enum ScanType
    {
        Full = 0,
        Incremental,
    }
}

/*
 * Byte-sized error levels, numbered from Error (0) to Trace (4).
 */
namespace Messages.DataContracts.ScanError
{
    public enum ErrorLevel : byte
    {
        Error,
        Warn,
        Info,
        Debug,
        Trace
    }
}

/*
 * Byte-backed log severity that rises from Trace=1 to Fatal=6; Undified=0 is the default value.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Messages.Infrascture
{
    public enum LogLevel : byte
    {
        Undified,
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
    }
}

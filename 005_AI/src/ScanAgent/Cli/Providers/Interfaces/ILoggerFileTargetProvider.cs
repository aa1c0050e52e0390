/*
 * Supplies the file names for the current log file and its archive.
 */
using System.Reflection.Metadata;
using System.Runtime.CompilerServices;

namespace AI.ScanAgent.Cli.Providers.Interfaces
{
    public interface ILoggerFileTargetProvider
    {
        string GetFileName();
        string GetArchiveFileName();
    }
}

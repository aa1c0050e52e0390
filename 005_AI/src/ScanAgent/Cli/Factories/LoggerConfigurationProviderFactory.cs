/*
 * Chooses the logger file-target provider by operating system: Linux gets the Linux provider, and
 * every other platform gets the Windows one.
 */
using System.Runtime.InteropServices;
using AI.ScanAgent.Cli.Providers.Interfaces;
using AI.ScanAgent.Cli.Providers.Services;

namespace AI.ScanAgent.Cli.Factories;

public static class LoggerConfigurationProviderFactory
{
    public static ILoggerFileTargetProvider GetFileTargetProvider()
    {
        return RuntimeInformation.IsOSPlatform(OSPlatform.Linux)
            ? new LinuxLoggerFileTargetProvider()
            : new WindowsLoggerFileTargetProvider();
    }
}

/*
 * Supplies NLog file layouts for Linux: daily log files named by date under the home directory's
 * aisa/logs folder, with numbered zip archives beside them.
 */
using AI.ScanAgent.Cli.Providers.Interfaces;

namespace AI.ScanAgent.Cli.Providers.Services;
public class LinuxLoggerFileTargetProvider : ILoggerFileTargetProvider
{
    private const string LinuxFileName = "${environment:variable=HOME}/aisa/logs/${shortdate}.log";
    private const string LinuxArchiveFileName = "${environment:variable=HOME}/aisa/logs/{#}.zip";

    public string GetFileName()
    {
        return LinuxFileName;
    }
    public string GetArchiveFileName()
    {
        return LinuxArchiveFileName;
    }


}

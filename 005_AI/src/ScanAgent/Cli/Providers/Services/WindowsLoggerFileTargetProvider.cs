/*
 * Supplies NLog file layouts for Windows: daily log files named by date under the local
 * application data folder's "AI Enterprise/aisa/Logs", with numbered zip archives in the same
 * folder.
 */
using AI.ScanAgent.Cli.Providers.Interfaces;

namespace AI.ScanAgent.Cli.Providers.Services;

public class WindowsLoggerFileTargetProvider : ILoggerFileTargetProvider
{
    private const string WindowsFileName = @"${specialfolder:folder=LocalApplicationData}/AI Enterprise/aisa/Logs/${shortdate}.log";
    private const string WindowsArchiveFileName = @"${specialfolder:folder=LocalApplicationData}/AI Enterprise/aisa/Logs/{#}.zip";

    public string GetFileName()
    {
        return WindowsFileName;
    }

    public string GetArchiveFileName()
    {
        return WindowsArchiveFileName;
    }
}

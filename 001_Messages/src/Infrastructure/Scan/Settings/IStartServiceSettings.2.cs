/*
 * Read-only start settings: an integer RunTimeout and a ScanTarget string.
 */
namespace Messages.Infrastructure.Scan.Settings
{
    public interface IStartServiceSettings
    {
        int RunTimeout { get; }

        string ScanTarget { get; }
    }
}

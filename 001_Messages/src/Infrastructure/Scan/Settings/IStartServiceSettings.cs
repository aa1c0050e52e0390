/*
 * Read-only run timeout and scan target that a service gets at start.
 */
using AI.Domain.ScanSettings.Enums;

namespace Messages.Infrastructure.Scan.Settings
{
    public interface IStartServiceSettings
    {
        public int RunTimeout { get; }

        public string ScanTarget { get; }
    }
}

/*
 * Holds a scan target path and a run timeout in an immutable MessagePack object at keys 0 and 1,
 * implementing IStartServiceSettings.
 */
using MessagePack;

namespace Messages.Infrastructure.Scan.Settings
{
    [MessagePackObject]
    public sealed class AutocheckStartSettings : IStartServiceSettings
    {
        /// <summary>
        /// When runTimeout is omitted it becomes 2500; neither argument is checked.
        /// </summary>
        public AutocheckStartSettings(string scanTarget, int runTimeout = 2500)
        {
            ScanTarget = scanTarget;
            RunTimeout = runTimeout;
        }

        /// <summary>
        /// Путь приложения
        /// </summary>
        [Key(0)]
        public string ScanTarget { get; }

        /// <summary>
        /// Таймаут запуска сканирования.
        /// </summary>
        [Key(1)]
        public int RunTimeout { get; }
    }
}

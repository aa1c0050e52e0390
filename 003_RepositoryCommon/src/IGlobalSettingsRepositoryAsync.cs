/*
 * Async contract for saving and reading global settings.
 */
using System.Threading;
using System.Threading.Tasks;
using Messages.AI2;
using Messages.DataContracts.GlobalSettings;

namespace Repository.Common
{
    public interface IGlobalSettingsRepositoryAsync
    {
        Task SaveGlobalSettingsAsync(GlobalSettings settings, CancellationToken cancellationToken);
        Task<GlobalSettings> GetGlobalSettingsAsync(CancellationToken cancellationToken);
        /// <summary>
        /// Scan settings have their own read returning GlobalScanSettings, so callers needing only
        /// scan options need not fetch the whole GlobalSettings.
        /// </summary>
        Task<GlobalScanSettings> GetGlobalScanSettingsAsync(CancellationToken cancellationToken);
    }
}

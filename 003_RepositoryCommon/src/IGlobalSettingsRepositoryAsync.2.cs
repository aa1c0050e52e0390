/*
 * Reads and writes global settings. The whole GlobalSettings object is saved in one call, while
 * scan settings, projects sync settings and two sync flags can each be read on their own. Besides
 * the full settings, only ProjectsSyncSettings has its own save method, so GlobalScanSettings is
 * only read through this interface.
 */
#region << Using >>

using Messages.AI2;
using Messages.DataContracts.GlobalSettings;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace Repository.Common
{
    public interface IGlobalSettingsRepositoryAsync
    {
        Task SaveGlobalSettingsAsync(GlobalSettings settings, CancellationToken cancellationToken);
        Task<GlobalSettings> GetGlobalSettingsAsync(CancellationToken cancellationToken);
        Task<GlobalScanSettings> GetGlobalScanSettingsAsync(CancellationToken cancellationToken);
        Task<ProjectsSyncSettings> GetProjectsSyncSettingsAsync(CancellationToken cancellationToken);
        Task<bool> IsIssueSyncEnabledAsync(CancellationToken cancellationToken);
        Task SaveProjectsSyncSettingsAsync(ProjectsSyncSettings settings, CancellationToken cancellationToken);
        Task<bool> IsFilesExclusionsSyncEnabledAsync(CancellationToken cancellationToken);
    }
}

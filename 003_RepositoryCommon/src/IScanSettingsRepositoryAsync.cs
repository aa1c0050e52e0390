using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Messages.DataContracts.Enums;
using Messages.DataContracts.OldScanSettings.Abstract;

namespace Repository.Common;

/// <summary>
/// Store of scan settings records, keyed by the settings' Guid, that IGlobalRepositoryAsync exposes.
/// The records are the flat IScanSettings that the SQL store keeps.
/// </summary>
public interface IScanSettingsRepositoryAsync
{
    Task UpdateUsingSastRulesAsync(Guid scanSettingsId, bool useSastRules, CancellationToken token);

    Task UpdateUsingYaraRulesAsync(Guid scanSettingsId, bool useYaraRules, ScanAppType scanAppType, CancellationToken token);

    Task UpdateScanSettingsAsync(IScanSettings scanSettings, CancellationToken token);

    /// <summary>
    /// Also records that the sources changed when the settings did.
    /// </summary>
    Task UpdateScanSettingsWithSourcesChangingDateAsync(IScanSettings scanSettings, CancellationToken token);

    Task AddScanSettingsAsync(IScanSettings scanSettings, CancellationToken token);

    Task<IScanSettings> GetScanSettingsAsync(Guid scanSettingsId, CancellationToken token);

    Task<DateTime> GetScanSettingsChangingDateAsync(Guid scanSettingsId, CancellationToken token);

    Task<IReadOnlyCollection<IScanSettings>> GetScanSettingsAsync(IReadOnlyCollection<Guid> scanSettingsIds, CancellationToken token);

    Task DeleteScanSettingsAsync(Guid scanSettingsId, CancellationToken token);

    /// <summary>
    /// Deletes the settings records that no project or scan result refers to.
    /// </summary>
    Task DeleteOrphanedScanSettingsAsync(CancellationToken cancellationToken);
}

/*
 * Contract for getting a project directory's effective scan settings from stored or caller-given
 * settings.
 */
using AI.Common.PathUtils;
using Messages.DataContracts.ScanSettings;

namespace Infrastructure.Utils.Interfaces;

public interface IScanSettingsProvider
{
    ScanSettings? GetEffectiveLocalScanSettings(SystemPath projectDir);

    ScanSettings GetEffectiveScanSettings(ScanSettings scanSettings, SystemPath projectDir);
}

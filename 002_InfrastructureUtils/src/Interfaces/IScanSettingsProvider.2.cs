using AI.Common.PathUtils;
using Messages.DataContracts.ScanSettings;

namespace Infrastructure.Utils.Interfaces;

public interface IScanSettingsProvider
{
	/// <summary>
	/// Read settings from aiproj overrides settings in GitProject settings because it is possible to modify aiproj during coding phase
	/// </summary>
    ScanSettings GetEffectiveLocalScanSettings(SystemPath projectDir);

    /// <summary>
    /// Returns a copy of the given settings with the local aiproj values applied on top, or the
    /// plain copy when no aiproj file is found.
    /// </summary>
    ScanSettings GetEffectiveScanSettings(ScanSettings scanSettings, SystemPath projectDir);
}

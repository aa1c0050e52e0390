using AI.Common.PathUtils;
using AI.Domain.SettingsFile;

namespace AI.Domain.Logic.Interfaces;

/// <summary>
/// Reads and checks the project settings file (.aiproj.json) of a scan target folder.
/// </summary>
public interface ISettingsFileService
{
    /// <summary>
    /// False, with null settings, when the folder has no settings file.
    /// </summary>
    bool TryGetAiprojFileSettingsFromDirectory(SystemPath directory, out AiprojSettingsFile settings);

    /// <summary>
    /// False for missing settings, an unknown or empty language, or a tag without type or value.
    /// </summary>
    bool ValidateSettings(AiprojSettingsFile settings);
}

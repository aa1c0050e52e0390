/*
 * Reads a scan target folder's .aiproj.json into AiprojSettingsFile and checks the result.
 */
using AI.Common.PathUtils;
using AI.Domain.Logic.Interfaces;
using AI.Domain.ScanSettings.Enums;
using AI.Domain.SettingsFile;
using Messages.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace AI.Domain.Logic.Implementations;

public class SettingsFileService : ISettingsFileService
{
    public bool TryGetAiprojFileSettingsFromDirectory(SystemPath directory, out AiprojSettingsFile settings)
    {
        settings = null;
        var file = directory.Append(AiprojFileHelper.AiprojFileName);
        if (!file.FileExists())
        {
            return false;
        }

        // StringEnumConverter lets enums such as the languages be given by name. A file whose
        // content is null yields null settings, so the method returns false.
        settings = JsonConvert.DeserializeObject<AiprojSettingsFile>(
            File.ReadAllText(file.ToString()),
            new StringEnumConverter());
        return settings != null;
    }

    public bool ValidateSettings(AiprojSettingsFile settings)
    {
        if (settings == null)
        {
            return false;
        }

        // A missing language list passes. Only a listed None or undefined value fails.
        if (settings.ProgrammingLanguages?.Any(l => l == LegacyProgrammingLanguageGroup.None || !Enum.IsDefined(l)) == true)
        {
            return false;
        }

        // Missing Tags pass, because null != false holds. A null tag, or one with an empty Type or
        // Value, fails.
        return settings.Tags?.All(t => !string.IsNullOrEmpty(t?.Type) && !string.IsNullOrEmpty(t.Value)) != false;
    }
}

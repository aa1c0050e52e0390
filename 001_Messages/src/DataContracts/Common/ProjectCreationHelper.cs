/*
 * Builds unique names and default settings for new projects. The name generators try the initial
 * name, cut to 255 characters, and then append "-1", "-2" and so on until the callback reports a
 * free name. Whenever a suffixed candidate would pass 255 characters, they trim the base. Default
 * scan settings start from ScanSettingsDefaults and are then filled from the project folder:
 * detected language shares, allowed languages and app types, and folder paths.
 * GetDefaultProjectInfo wraps those settings into a Project named after the folder.
 */
using System;
using System.Threading.Tasks;
using AI.Common.PathUtils;
using Messages.DataContracts.Common.Extensions;
using Messages.DataContracts.Enums.Extensions;
using Messages.Common.ProgrammingLanguageDetector;
using Messages.DataContracts.ScanSettings;
using Messages.Infrastructure.Repository.Add;

namespace Messages.DataContracts.Common;

public static class ProjectCreationHelper
{
    /// <summary>
    /// Joins the base name and the retry counter, giving names such as "App-1".
    /// </summary>
    private const char SeporatorChar = '-';

    public static async Task<string> GenerateNameForNewProjectAsync(string initialName,
        Func<string, Task<bool>> checkNameIsReserved)
    {
        var i = 1;
        // Passing the name as both base and candidate cuts it to 255 characters: for a
        // 300-character name the length is Math.Min(300, 300 - 300 + 255) = 255. A 100-character
        // name stays whole.
        NormalizeBasisProjectName(initialName, initialName, out var basisProjectName);
        var correctedProjectName = basisProjectName;
        var isReservedName = await checkNameIsReserved(correctedProjectName);

        while (isReservedName)
        {
            // Example: a 253-character base with i = 1 gives a 255-character candidate, which is
            // kept. At i = 10 the 256-character candidate trims the base to 252, and that shorter
            // base is kept for all later tries.
            correctedProjectName = basisProjectName + SeporatorChar + i;
            //we get basisProjectName is null or empry when remove last simbol
            //than correctedProjectName = SeporatorChar + i => NormalizeBasisProjectName(basisProjectName, correctedProjectName, out basisProjectName)
            //return normalizer basisProjectName. in then correctedProjectName chanching because we can't create same project name.
            if (NormalizeBasisProjectName(basisProjectName, correctedProjectName, out basisProjectName))
                correctedProjectName = basisProjectName + SeporatorChar + i;
            isReservedName = await checkNameIsReserved(correctedProjectName);
            i++;
        }

        if (isReservedName)
            throw new InvalidOperationException("can't generate valid project name for inital name '" + initialName +
                                                "'.");

        return correctedProjectName;
    }

    /// <summary>
    /// Synchronous twin of the async generator, with the same trimming and numbering; a change to
    /// one needs the same change in the other.
    /// </summary>
    public static string GenerateNameForNewProject(string initialName, Func<string, bool> checkNameIsReserved)
    {
        var i = 1;
        NormalizeBasisProjectName(initialName, initialName, out var basisProjectName);
        var correctedProjectName = basisProjectName;
        var isReservedName = checkNameIsReserved(correctedProjectName);

        while (isReservedName)
        {
            correctedProjectName = basisProjectName + SeporatorChar + i;
            //we get basisProjectName is null or empry when remove last simbol
            //than correctedProjectName = SeporatorChar + i => NormalizeBasisProjectName(basisProjectName, correctedProjectName, out basisProjectName)
            //return normalizer basisProjectName. in then correctedProjectName chanching because we can't create same project name.
            if (NormalizeBasisProjectName(basisProjectName, correctedProjectName, out basisProjectName))
                correctedProjectName = basisProjectName + SeporatorChar + i;
            isReservedName = checkNameIsReserved(correctedProjectName);
            i++;
        }

        if (isReservedName)
            throw new InvalidOperationException(
                "can't generate valid project name for inital name '" + initialName + "'.");

        return correctedProjectName;
    }

    /// <summary>
    /// Keeps at most the first 255 characters, the same limit the name generators use, so a
    /// 300-character name becomes its first 255.
    /// </summary>
    public static string GetNormalizedProjectName(string initialName)
    {
        var length = Math.Min(initialName.Length, 255);
        return initialName.Substring(0, length);
    }

    public static ScanSettings.ScanSettings GetDefaultScanSettings(string projectName, SystemPath projectFolderPath,
        bool isScanByPlugin)
    {
        var scanSettings = ScanSettingsDefaults.SetDefaults(new ScanSettings.ScanSettings());
        return UpdateDefaultScanSettings(projectName, projectFolderPath, isScanByPlugin, scanSettings);
    }

    /// <summary>
    /// Same as the public overload but creates the settings with the given id, which
    /// GetDefaultProjectInfo passes in.
    /// </summary>
    private static ScanSettings.ScanSettings GetDefaultScanSettings(Guid id, string projectName,
        SystemPath projectFolderPath, bool isScanByPlugin)
    {
        var scanSettings = ScanSettingsDefaults.SetDefaults(new ScanSettings.ScanSettings(id));
        return UpdateDefaultScanSettings(projectName, projectFolderPath, isScanByPlugin, scanSettings);
    }

    private static ScanSettings.ScanSettings UpdateDefaultScanSettings(string projectName, SystemPath projectFolderPath,
        bool isScanByPlugin, ScanSettings.ScanSettings scanSettings)
    {
        scanSettings.Name = projectName;

        // Language shares are detected once from the folder and reused for both the source
        // settings and the language list below.
        var langPercentDistribution = ProgrammingLanguageDetectorSingleton.Instance
            .DetectPercentOfLanguagesByEntryFolder(projectFolderPath);

        scanSettings.CommonSettings.SourceSettings = new SourceSettings
        {
            LangPercentDistribution = langPercentDistribution,
            UpdaterInfo = new UpdaterInfo(),
            SourceType = VFS.Enums.SourceType.Folder,
            LastDateTimeUpdate = DateTime.UtcNow,
            ScanTargetName = projectFolderPath.GetName()
        };

        scanSettings.CommonSettings.SkipGitIgnoreFiles = isScanByPlugin;
        scanSettings.CommonSettings.ProgrammingLanguages =
            ScanSettingsDefaults.FilterAllowedToScanByThisAssembly(
                ProgrammingLanguageDetectorSingleton.Instance
                    .ConvertToProgrammingLanguages(langPercentDistribution));
        // The OR keeps app types already set by the defaults and adds those derived from the
        // filtered languages.
        scanSettings.CommonSettings.ScanAppType |=
            ScanSettingsDefaults.FilterAllowedToScanByThisAssembly(scanSettings.CommonSettings.ProgrammingLanguages
                .ToScanAppType());
        // Called only after ProgrammingLanguages and ScanAppType are assigned, so it receives the
        // final values.
        ScanSettingsDefaults.CleanUpForCurrentProgrammingLanguages(scanSettings);
        scanSettings.CommonSettings.ThreadCount = 0;
        scanSettings.CommonSettings.RootFolder = projectFolderPath.ToString();
        scanSettings.CommonSettings.ScanTarget = projectFolderPath.ToString();
        scanSettings.CommonSettings.ActualScanTarget = projectFolderPath.ToString();
        scanSettings.BlackBoxSettings.ScanScope = AI.Domain.ScanSettings.BlackBox.Enums.ScanScope.Lvl1Subdomains;

        return scanSettings;
    }

    public static AddProjectInfo GetDefaultProjectInfo(AddDefaultProjectInfo addDefaultProjectInfo, Guid scanSettingsId)
    {
        // The folder path's GetName result names both the settings and the project. The settings
        // are built with isScanByPlugin true, so SkipGitIgnoreFiles is set.
        var name = addDefaultProjectInfo.ProjectFolderPath.AsPath()
            .GetName();
        var scanSettings = GetDefaultScanSettings(scanSettingsId, name, addDefaultProjectInfo.ProjectFolderPath.AsPath(),
            true);

        var project = new Project(scanSettings)
        {
            Name = name
        };

        return new AddProjectInfo(project, scanSettings);
    }

    /// <summary>
    /// When the candidate is over 255 characters, shortens the base by exactly the overflow and
    /// returns true. Otherwise returns false and hands back the base unchanged.
    /// </summary>
    private static bool NormalizeBasisProjectName(string basisName, string candidateName, out string newBasisName)
    {
        newBasisName = basisName;
        if (candidateName.Length > 255)
        {
            var length = Math.Min(basisName.Length, basisName.Length - candidateName.Length + 255);
            newBasisName = basisName.Substring(0, length);
            return true;
        }

        return false;
    }
}

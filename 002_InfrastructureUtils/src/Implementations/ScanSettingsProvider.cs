/*
 * Builds the scan settings for a project directory from stored or caller-supplied settings plus
 * any aiproj file found in that directory. Both public methods read the file first. When there are
 * base settings, the file's values are mapped onto them. With no base settings, the file's
 * settings are used alone.
 */
using AI.Domain.Logic.Interfaces;
using AI.Domain.SettingsFile;
using AutoMapper;
using AI.Common.PathUtils;
using Infrastructure.Utils.Interfaces;
using Messages.DataContracts;
using Messages.DataContracts.ScanSettings;
using Repository.Common;
using AiprojSettingsFile = AI.Domain.SettingsFile.AiprojSettingsFile;

namespace Infrastructure.Utils.Implementations;

public class ScanSettingsProvider : IScanSettingsProvider
{
    private readonly IGlobalRepository _globalRepository;
    private readonly IMapper _mapper;
    private readonly ISettingsFileService _settingsFileService;

    public ScanSettingsProvider(
        IGlobalRepository globalRepository,
        IMapper mapper,
        ISettingsFileService settingsFileService)
    {
        _globalRepository = globalRepository;
        _mapper = mapper;
        _settingsFileService = settingsFileService;
    }

    public ScanSettings? GetEffectiveLocalScanSettings(SystemPath projectDir)
    {
        var projects = _globalRepository.GetProjects();
        // Only the first project returned is used. A null or empty list leaves project null.
        var project = projects?.FirstOrDefault();
        var projectId = project?.Id;
        var settingsId = project?.SettingsId;

        var hasAiproj = _settingsFileService.TryGetAiprojFileSettingsFromDirectory(
            projectDir,
            out var aiprojSettings);

        // Without a project or settings id, the aiproj file alone decides the result, and it is
        // null when the file is absent.
        if (project == null || !settingsId.HasValue)
        {
            if (!hasAiproj)
            {
                return null;
            }

            return _mapper.Map<ScanSettings>(aiprojSettings);
        }

        // projectId cannot be null here because project passed the check above. The project
        // repository or the settings lookup can still yield null.
        var settings = _globalRepository
            .GetProjectRepository(projectId!.Value)
            ?.GetScanSettings(settingsId.Value);

        if (settings != null)
        {
            // hasAiproj is not checked here, since the merge skips mapping when aiprojSettings is
            // null.
            return MergeScanSettingsWithAiproj(settings, aiprojSettings);
        }

        if (!hasAiproj)
        {
            return null;
        }

        return _mapper.Map<ScanSettings>(aiprojSettings);
    }

    public ScanSettings GetEffectiveScanSettings(ScanSettings scanSettings, SystemPath projectDir)
    {
        var hasAiproj = _settingsFileService.TryGetAiprojFileSettingsFromDirectory(
            projectDir,
            out var aiprojSettings);

        // The aiproj values are mapped onto the result of Clone(true), not onto the argument
        // itself.
        var result = scanSettings.Clone(true);
        if (!hasAiproj)
        {
            return result;
        }

        return MergeScanSettingsWithAiproj(result, aiprojSettings);
    }

    private ScanSettings MergeScanSettingsWithAiproj(ScanSettings scanSettings, AiprojSettingsFile? aiproj)
    {
        if (aiproj != null)
        {
            // This overload writes the aiproj values into the given scanSettings object and
            // returns that object.
            return _mapper.Map(aiproj, scanSettings);
        }

        return scanSettings;
    }
}

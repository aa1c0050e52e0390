using AI.Common.PathUtils;
using AI.Domain.Logic.Interfaces;
using AI.Domain.SettingsFile;
using AutoMapper;
using Infrastructure.Utils.Interfaces;
using Messages.DataContracts.ScanSettings;
using Repository.Common;

namespace Infrastructure.Utils.Implementations;

public class ScanSettingsProvider : IScanSettingsProvider
{
    private readonly IGlobalRepository _globalRepository;
    private readonly IMapper _mapper;
    private readonly ISettingsFileService _settingsFileService;

    public ScanSettingsProvider(IGlobalRepository globalRepository,
        IMapper mapper,
        ISettingsFileService settingsFileService)
    {
        _globalRepository = globalRepository;
        _mapper = mapper;
        _settingsFileService = settingsFileService;
    }

    public ScanSettings GetEffectiveLocalScanSettings(SystemPath projectDir)
    {
        // Get git repository ScanSettings
        var projects = _globalRepository.GetProjects();
        // Only the first project returned by the repository is used; a null or empty list is
        // treated as having no project.
        var gitProject = projects?.FirstOrDefault();
        
        var projectId = gitProject?.Id;
        var scanSettingsId = gitProject?.SettingsId;
        
        // If no project, or no SettingsId, then try to read from local aiproj file
        var found = _settingsFileService.TryGetAiprojFileSettingsFromDirectory(projectDir, out var projSettings);
        // Without a project or a settings id the aiproj file is the only source, and null is
        // returned when it is missing too.
        if (gitProject is null || scanSettingsId is null)
        {
            if (!found)
            {
                return null;
            }
            
            return _mapper.Map<ScanSettings>(projSettings);
        }
        
        // Can't be null here, we have checked the GetProjects()[0].SettingsId is not null
        var scanSettings = _globalRepository.GetProjectRepository(projectId!.Value)
            .GetScanSettings(scanSettingsId!.Value);
        
        // There are settings in Git IaC repo, so merge them with local aiproj file as recommended
        if (scanSettings is not null)
        {
            // The aiproj values are mapped onto the repository settings, so local values win;
            // projSettings may be null here and the merge then returns the repository settings
            // unchanged.
            return MergeScanSettingsWithAiproj(scanSettings, projSettings);
        }
        
        // Git IaC repo doesn't provide settings
        if (!found)
        {
            return null;
        }
        
        return _mapper.Map<ScanSettings>(projSettings);
    }

    public ScanSettings GetEffectiveScanSettings(ScanSettings scanSettings, SystemPath projectDir)
    {
        // Try to read settings from local aiproj file
        var found = _settingsFileService.TryGetAiprojFileSettingsFromDirectory(projectDir, out var projSettings);
        // Work on a clone so the caller's settings object is never changed by the merge.
        var result = scanSettings.Clone(true);
        
        if (!found)
        {
            return result;
        }
        
        return MergeScanSettingsWithAiproj(result, projSettings);
    }

    private ScanSettings MergeScanSettingsWithAiproj(ScanSettings scanSettings, AiprojSettingsFile aiproj)
    {
        if (aiproj is not null)
        {
            // Mapping into the existing object overwrites fields from aiproj and keeps the others.
            return _mapper.Map(aiproj, scanSettings);
        }
        
        return scanSettings;
    }
}

/*
 * Checks how scan settings come from a folder's .aiproj.json file laid over the settings stored
 * for a project. The provider is resolved from a small service container holding the LiteDB store,
 * an AutoMapper profile for the file format and the infrastructure registrations. A second test
 * drives the settings file service directly, loading the file from a folder and validating its
 * contents.
 */
using AI.Domain.Logic.Implementations;
using AI.Domain.ScanSettings.Enums;
using AI.Domain.SettingsFile;
using AutoMapper;
using Infrastructure.Utils;
using Infrastructure.Utils.Interfaces;
using Infrastructure.Utils.Mappings;
using Messages.DataContracts.PmTaint;
using Microsoft.Extensions.DependencyInjection;
using Repository.Common;

namespace Security.Tests.Repositories;

[Collection(LiteStoreCollection.Name)]
public class ScanSettingsProviderTests
{
    /// <summary>
    /// The fixture file turns on SAST and custom PM rules and names a Java solution, so each of
    /// these fields shows whether the file was laid over the stored settings.
    /// </summary>
    private const string Aiproj = """
        { "ProjectName": "Alpha", "ProgrammingLanguages": ["Java"], "UseSastRules": true, "UseCustomPmRules": true,
          "WindowsDotNetSettings": { "ProjectType": "Solution", "SolutionFile": "./app.sln" } }
        """;

    private static IScanSettingsProvider Provider(IGlobalRepository store)
    {
        var services = new ServiceCollection();
        services.AddSingleton(store);
        services.AddSingleton<IMapper>(new Mapper(new MapperConfiguration(c => c.AddProfile<AiprojSettingsFileProfile>())));
        services.RegisterInfrastructureUtils();
        return services.BuildServiceProvider().GetRequiredService<IScanSettingsProvider>();
    }

    [Fact]
    public void EffectiveSettings_LayTheFolderAiprojOverTheStoredSettings()
    {
        using var temp = new TempFolder();
        var store = LiteStore.Open(temp.Path.Append("store"));
        var provider = Provider(store);
        var withFile = temp.Path.Append("with-file").CreateDirectory();
        var withoutFile = temp.Path.Append("without-file").CreateDirectory();
        temp.File("with-file/.aiproj.json", Aiproj);

        // With no project stored and no file there is nothing to return, while the file alone
        // still yields settings.
        Assert.Null(provider.GetEffectiveLocalScanSettings(withoutFile));
        Assert.Equal(ProgrammingLanguages.Java, provider.GetEffectiveLocalScanSettings(withFile).CommonSettings.ProgrammingLanguages);

        LiteStore.AddProject(store, "Alpha");
        // Once a project exists its stored settings are the base, with name default, scope src and
        // SAST off; the file overrides UseSastRules and fills languages, PM and .NET fields but
        // keeps name and scope.
        var stored = provider.GetEffectiveLocalScanSettings(withoutFile);
        var effective = provider.GetEffectiveLocalScanSettings(withFile);

        Assert.Equal(("default", "src", false), (stored.Name, stored.CommonSettings.Scope, stored.CommonSettings.UseSastRules));
        Assert.Equal(("default", "src", true), (effective.Name, effective.CommonSettings.Scope, effective.CommonSettings.UseSastRules));
        Assert.Equal((ProgrammingLanguages.Java, true), (effective.CommonSettings.ProgrammingLanguages, effective.PmTaintSettings.UseCustomPmRules));
        Assert.Equal((DotNetProjectType.Solution, "./app.sln"), (effective.DotNetSettings.ProjectType, effective.DotNetSettings.SolutionFile));

        // The result has SAST on while the settings passed in stay unchanged, so the merge works
        // on a copy that keeps the original id.
        var copy = provider.GetEffectiveScanSettings(stored, withFile);

        Assert.True(copy.CommonSettings.UseSastRules);
        Assert.False(stored.CommonSettings.UseSastRules);
        Assert.Equal(stored.Id, copy.Id);
    }

    [Fact]
    public void SettingsFile_IsRefused_WhenMissingOrIncomplete()
    {
        using var temp = new TempFolder();
        var service = new SettingsFileService();

        // A folder without the file gives false and a null out value.
        Assert.False(service.TryGetAiprojFileSettingsFromDirectory(temp.Path, out var missing));
        Assert.Null(missing);
        temp.File(".aiproj.json", Aiproj);
        Assert.True(service.TryGetAiprojFileSettingsFromDirectory(temp.Path, out var settings));
        Assert.True(service.ValidateSettings(settings));

        Assert.False(service.ValidateSettings(null));
        // Validation refuses a None language, a value outside the defined enum members, and a tag
        // that carries only a Type.
        Assert.False(service.ValidateSettings(new AiprojSettingsFile { ProgrammingLanguages = [LegacyProgrammingLanguageGroup.None] }));
        Assert.False(service.ValidateSettings(new AiprojSettingsFile { ProgrammingLanguages = [(LegacyProgrammingLanguageGroup)999] }));
        Assert.False(service.ValidateSettings(new AiprojSettingsFile { Tags = [new TagSettingsFile { Type = "team" }] }));
    }
}

/*
 * Maps from the settings file into ScanSettings. The CommonSettings and PmTaintSettings sections
 * are built from the whole file object, and the .NET sections from their own sub-objects.
 * MemberList.None stops AutoMapper from requiring every destination member to be mapped.
 */
using AutoMapper;
using Messages.DataContracts;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.ScanSettings.Settings;
using AiprojSettingsFile = AI.Domain.SettingsFile.AiprojSettingsFile;

namespace Infrastructure.Utils.Mappings;

/// <summary>
/// Lays a project settings file onto scan settings (ScanSettingsProvider maps with it): the
/// languages, the rule and policy switches and the two .NET sections; the other settings stay.
/// </summary>
public class AiprojSettingsFileProfile : Profile
{
    public AiprojSettingsFileProfile()
    {
        CreateMap<AiprojSettingsFile, ScanSettings>(MemberList.None)
            .ForMember(d => d.CommonSettings, o => o.MapFrom(s => s))
            .ForMember(d => d.PmTaintSettings, o => o.MapFrom(s => s))
            .ForMember(d => d.DotNetSettings, o => o.MapFrom(s => s.WindowsDotNetSettings))
            .ForMember(d => d.JsaDotNetSettings, o => o.MapFrom(s => s.JsaDotNetSettings));
        CreateMap<AiprojSettingsFile, CommonSettings>(MemberList.None)
            .ForMember(d => d.ProgrammingLanguages, o =>
            {
                // The precondition skips this member when the file lists no languages, either null
                // or empty. When mapping onto existing settings, the languages already there are
                // kept rather than cleared.
                o.PreCondition(s => s.ProgrammingLanguages?.Length > 0);
                o.MapFrom(s => s.ProgrammingLanguages.ToProgrammingLanguages());
            })
            .ForMember(d => d.UseSastRules, o => o.MapFrom(s => s.UseSastRules))
            .ForMember(d => d.UseSecurityPolicies, o => o.MapFrom(s => s.UseSecurityPolicies));
        CreateMap<AiprojSettingsFile, PmTaintSettings>(MemberList.None)
            .ForMember(d => d.UseCustomPmRules, o => o.MapFrom(s => s.UseCustomPmRules));
        // One DotNetSettingsFile shape feeds both .NET sections: WindowsDotNetSettings goes to
        // DotNetSettings and JsaDotNetSettings goes to JsaDotNetSettings.
        CreateMap<DotNetSettingsFile, DotNetSettings>(MemberList.None)
            .ForMember(d => d.ProjectType, o => o.MapFrom(s => s.ProjectType))
            .ForMember(d => d.SolutionFile, o => o.MapFrom(s => s.SolutionFile));
        CreateMap<DotNetSettingsFile, JsaDotNetSettings>(MemberList.None)
            .ForMember(d => d.ProjectType, o => o.MapFrom(s => s.ProjectType))
            .ForMember(d => d.SolutionFile, o => o.MapFrom(s => s.SolutionFile));
    }
}

/*
 * AutoMapper profiles that turn report templates, per-language scan settings and a project
 * settings file into the server's models. The settings-file maps depend on each other, so they
 * only work when all of them are registered in one mapper configuration. When a file becomes an
 * ExtendedProjectSettingsModel, CommonSettings is built from the whole file through the
 * file-to-ProjectSettingsModel map. BlackBoxSettings is built from the nested black-box section,
 * which in turn uses the authentication and proxy maps. Members not configured explicitly are
 * copied by AutoMapper's same-name convention.
 */
using System.Linq;
using AI.Domain.SettingsFile;
using AI.Enterprise.BlackBox.Contracts;
using AI.Enterprise.Models.Mailing;
using AI.Enterprise.Models.ProjectWizard;
using AI.Enterprise.Models.ProjectWizard.ProjectSettingsModelItems;
using AI.Enterprise.Models.Report;
using AutoMapper;
using Messages.DataContracts;
using Messages.DataContracts.ScanSettings.Settings;
using AiprojSettingsFile = AI.Domain.SettingsFile.AiprojSettingsFile;

namespace AI.Enterprise.Mappings.Projects
{
    public class ReportsMappingProfile : Profile
    {
        public ReportsMappingProfile()
        {
            // ConstructUsing passes the template id to ReportTemplate's constructor. AutoMapper
            // then fills any further members whose names match.
            CreateMap<ReportTemplateModel, ReportTemplate>().ConstructUsing(model => new ReportTemplate(model.Id));
        }
    }

    /// <summary>
    /// The scan's own models need no mapping in the agent; the profile stays for the mapper set up.
    /// </summary>
    public class ScanMappingProfile : Profile
    {
    }

    /// <summary>
    /// The default scan settings of each language onto the server's language settings.
    /// </summary>
    public class ScanSettingsMappingProfile : Profile
    {
        public ScanSettingsMappingProfile()
        {
            // These are plain convention maps, copied by matching property names. Under
            // AutoMapper's default member list, configuration validation, if it is run, fails when
            // a destination member has no matching source.
            CreateMap<DotNetSettings, DotNetSettingsModel>();
            CreateMap<JsaDotNetSettings, JsaDotNetSettingsModel>();
            CreateMap<GoSettings, GoSettingsModel>();
            CreateMap<JavaScriptSettings, JavaScriptSettingsModel>();
            CreateMap<JavaSettings, JavaSettingsModel>();
            CreateMap<PhpSettings, PhpSettingsModel>();
            CreateMap<PythonSettings, PythonSettingsModel>();
            CreateMap<RubySettings, RubySettingsModel>();
            CreateMap<PmTaintSettings, PmTaintSettingsModel>();
        }
    }
}

namespace AI.Enterprise.Mappings.Projects.SettingsFile
{
    /// <summary>
    /// A project settings file onto the server's project settings.
    /// </summary>
    public class AiprojSettingsFileMapperProfile : Profile
    {
        public AiprojSettingsFileMapperProfile()
        {
            // IsTemp and HasSources have no source in the file, so they keep their default false.
            CreateMap<AiprojSettingsFile, ExtendedProjectSettingsModel>()
                .ForMember(d => d.CommonSettings, o => o.MapFrom(s => s))
                .ForMember(d => d.BlackBoxSettings, o => o.MapFrom(s => s.BlackBoxSettings))
                .ForMember(d => d.IsTemp, o => o.Ignore())
                .ForMember(d => d.HasSources, o => o.Ignore());
            // MemberList.None turns off unmapped-member validation for this map. Same-named
            // members are still copied, while the four renamed ones below are configured
            // explicitly.
            CreateMap<AiprojSettingsFile, ProjectSettingsModel>(MemberList.None)
                .ForMember(d => d.Languages, o => o.MapFrom(s => s.ProgrammingLanguages))
                .ForMember(d => d.ReportAfterScan, o => o.MapFrom(s => s.MailingProjectSettings))
                .ForMember(d => d.DotNetSettings, o => o.MapFrom(s => s.WindowsDotNetSettings))
                .ForMember(d => d.JsaDotNetSettings, o => o.MapFrom(s => s.JsaDotNetSettings));
            // Enabled is derived, not read from the file. With a null profile name and no
            // recipients it is false. With a null name and one recipient it is true. With any
            // profile name it is true, even when there are no recipients. MailProfileId stays null
            // because the file offers no id.
            CreateMap<MailingProjectSettingsFile, MailingProjectSettingsModel>()
                .ForMember(d => d.Enabled, o => o.MapFrom(s => s.MailProfileName != null || (s.EmailRecipients != null && s.EmailRecipients.Any())))
                .ForMember(d => d.MailProfileId, o => o.Ignore());
            // One file section type feeds both .NET models. The WindowsDotNetSettings and
            // JsaDotNetSettings members are routed through these two maps.
            CreateMap<DotNetSettingsFile, DotNetSettingsModel>();
            CreateMap<DotNetSettingsFile, JsaDotNetSettingsModel>();

            // This map delegates to the BlackBoxSettingsFile map through the running mapper.
            // Mapping a whole file to BlackBoxSettingsModel therefore gives the same result as
            // mapping its BlackBoxSettings section.
            CreateMap<AiprojSettingsFile, BlackBoxSettingsModel>().ConvertUsing((s, _, context) => context.Mapper.Map<BlackBoxSettingsModel>(s.BlackBoxSettings));
            // IsActive is true only when a Site is set; all other members are copied by name.
            CreateMap<BlackBoxSettingsFile, BlackBoxSettingsModel>().ForMember(d => d.IsActive, o => o.MapFrom(s => s.Site != null));
            // These are convention maps for the authentication variants and the proxy part of the
            // black-box settings.
            CreateMap<BlackBoxAuthenticationSettingsFile, BlackBoxAuthenticationFullModel>();
            CreateMap<BlackBoxFormAuthenticationSettingsFile, BlackBoxFormAuthenticationModel>();
            CreateMap<BlackBoxHttpAuthenticationSettingsFile, BlackBoxHttpAuthenticationModel>();
            CreateMap<BlackBoxRawCookieAuthenticationSettingsFile, BlackBoxRawCookieAuthenticationModel>();
            CreateMap<BlackBoxProxySettingsFile, BlackBoxProxySettingsModel>();
        }
    }
}

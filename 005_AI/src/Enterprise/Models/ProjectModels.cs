/*
 * Data-transfer models for projects, mail delivery, tags and the project wizard's settings.
 * ProjectSettingsModel holds one settings object per language, and ExtendedProjectSettingsModel
 * wraps it together with black-box settings and two flags. When the source is a project settings
 * file, the mapping profiles fill these models.
 */
using System;
using System.Collections.Generic;
using AI.Domain.ScanSettings.Enums;
using AI.Enterprise.BlackBox.Contracts;
using AI.Enterprise.Models.Mailing;
using AI.Enterprise.Models.ProjectWizard.ProjectSettingsModelItems;

namespace AI.Enterprise.Models.Project
{
    /// <summary>
    /// ProjectSettings carries only the id under which the project's scan settings are read.
    /// </summary>
    public class ProjectModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public ProjectSettingsReferenceModel ProjectSettings { get; set; }
    }

    /// <summary>
    /// Names the settings of a project; the scan settings are read by this id.
    /// </summary>
    public class ProjectSettingsReferenceModel
    {
        public Guid Id { get; set; }
    }

    public class AnalysisRulesModel
    {
        public PmRulesBaseModel PmRules { get; set; }
        public SastRulesModel SastRules { get; set; }
    }

    public class PmRulesBaseModel
    {
        public bool UseRules { get; set; }
    }

    public class SastRulesModel
    {
        public bool UseRules { get; set; }
    }

    public class SecurityPoliciesModel
    {
        public string SecurityPolicies { get; set; }
        public bool CheckSecurityPolicyAccordance { get; set; }
    }
}

namespace AI.Enterprise.Models.Mailing
{
    public class MailingProjectSettingsModel
    {
        /// <summary>
        /// When built from a settings file, this is true if a mail profile name or at least one
        /// recipient is present.
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// This is nullable, and a map from a settings file leaves it null.
        /// </summary>
        public Guid? MailProfileId { get; set; }
        public IReadOnlyCollection<string> EmailRecipients { get; set; }
    }
}

namespace AI.Enterprise.Models.Tags
{
    public class TagModel
    {
        public string Type { get; set; }
        public string Value { get; set; }
    }
}

namespace AI.Enterprise.Models.ProjectWizard
{
    public class ProjectSettingsModel
    {
        public string ProjectName { get; set; }
        /// <summary>
        /// From a settings file, this is filled from its ProgrammingLanguages.
        /// </summary>
        public LegacyProgrammingLanguageGroup[] Languages { get; set; }
        /// <summary>
        /// The languages found in the sources, each with its share in percent.
        /// </summary>
        public Dictionary<LegacyProgrammingLanguageGroup, int> LangPercentDistribution { get; set; } = new();
        /// <summary>
        /// From a settings file, this comes from its MailingProjectSettings section.
        /// </summary>
        public MailingProjectSettingsModel ReportAfterScan { get; set; }
        /// <summary>
        /// From a settings file, this comes from WindowsDotNetSettings rather than from a member
        /// with the same name.
        /// </summary>
        public DotNetSettingsModel DotNetSettings { get; set; }
        public JsaDotNetSettingsModel JsaDotNetSettings { get; set; }
        public GoSettingsModel GoSettings { get; set; }
        public JavaScriptSettingsModel JavaScriptSettings { get; set; }
        public JavaSettingsModel JavaSettings { get; set; }
        public PhpSettingsModel PhpSettings { get; set; }
        public PythonSettingsModel PythonSettings { get; set; }
        public RubySettingsModel RubySettings { get; set; }
        public PmTaintSettingsModel PmTaintSettings { get; set; }
    }

    public class ExtendedProjectSettingsModel
    {
        /// <summary>
        /// A settings file does not set this flag or HasSources, so both stay false after mapping.
        /// </summary>
        public bool IsTemp { get; set; }
        public bool HasSources { get; set; }
        /// <summary>
        /// This is mapped from the whole settings file, not from one section of it.
        /// </summary>
        public ProjectSettingsModel CommonSettings { get; set; }
        public BlackBoxSettingsModel BlackBoxSettings { get; set; }
    }
}

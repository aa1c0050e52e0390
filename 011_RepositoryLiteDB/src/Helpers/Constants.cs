/*
 * String constants holding names for the project data, settings, YARA and SAST rules, custom
 * patterns and descriptions, version and report templates files.
 */
namespace Repository.LiteDB.Helpers
{
    internal static class Constants
    {     
        public const string ProjectFileName = "project_data";
        public const string SettingsFileName = "settings";
        public const string YaraFileName = "yara";
        public const string SastFileName = "sast";
        public const string CustomPatternsFileName = "patterns";
        public const string CustomDescriptionsFileName = "descriptions";
        public const string VersionFileName = "version";
        public const string ReportTemplatesFileName = "templates";
    }
}

using AI.Domain.ScanSettings.Enums;
using Messages.DataContracts.ScanSettings.Abstract;
using MessagePack;

namespace Messages.DataContracts.ScanSettings.Settings
{
    /// <summary>
    /// CleanUpForCurrentProgrammingLanguages keeps at most one of SolutionFile and WebSiteFolder,
    /// depending on ProjectType. It clears both when ProjectType is None, when no .NET language is
    /// selected, or when JsaNet is not set.
    /// </summary>
    [MessagePackObject]
    public class DotNetSettings : ICoreSettings, IDotNetSettings
    {
        /// <summary>
        /// Тип проекта .NET
        /// </summary>
        [Key("projectType")]
        public DotNetProjectType ProjectType { get; set; }

        /// <summary>
        /// Файл решения
        /// </summary>
        [Key("solutionFile")]
        public string SolutionFile { get; set; }

        /// <summary>
        /// Папка веб-сайта
        /// </summary>
        [Key("webSiteFolder")]
        public string WebSiteFolder { get; set; }

        /// <summary>
        /// Скачать зависимости проекта
        /// </summary>
        [Key("downloadDependencies")]
        public bool DownloadDependencies { get; set; }

        /// <summary>
        /// Использовать вариант анализа с учетом публичных методов
        /// </summary>
        [Key("usePublicAnalysisMethod")]
        public bool UsePublicAnalysisMethod { get; set; }

        [Key("customParameters")]
        public string CustomParameters { get; set; } = null;

        /// <summary>
        /// This starts as true on construction. By contrast, SetDefaultsCoreSettings sets
        /// UsePublicAnalysisMethod to true.
        /// </summary>
        [Key("useEntryPointAnalysisMethod")]
        public bool UseEntryPointAnalysisMethod { get; set; } = true;
    }
}

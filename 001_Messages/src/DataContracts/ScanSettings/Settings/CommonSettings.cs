using System.Collections.Generic;
using Messages.AI2;
using Messages.DataContracts.Enums;
using Messages.DataContracts.VFS.Enums;
using Messages.Serialization.JsonConverters;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.ScanSettings.Settings
{
    /// <summary>
    /// The Key strings are the MessagePack names. JSON uses the property names except where
    /// JsonProperty overrides them, and ThreadCount is never written to JSON. SetDefaults resets
    /// ProgrammingLanguages to None and fills ScanAppType, Site, FileFolderExclusions and
    /// PreprocessingTimeout. Each ScanAppType flag picks a per-language settings section through
    /// GetSettingsByAppType.
    /// </summary>
    [MessagePackObject]
    public class CommonSettings
    {
        /// <summary>
        /// Количество потоков
        /// </summary>
        [Key("threadCount"), JsonIgnore]
        public int ThreadCount { get; set; }

        /// <summary>
        /// Область сканирования
        /// </summary>
        [Key("scope")]
        public string Scope { get; set; }

        /// <summary>
        /// Контролируемые языки программирования
        /// </summary>
        [Key("programmingLanguages"), JsonConverter(typeof(ProgrammingLanguagesConverter))]
        public ProgrammingLanguages ProgrammingLanguages { get; set; }

        /// <summary>
        /// Тип сканирования
        /// </summary>
        [Key("scanAppType"), JsonConverter(typeof(ScanAppTypeConverter))]
        public ScanAppType ScanAppType { get; set; }

        /// <summary>
        /// Корень проекта
        /// </summary>
        [Key("rootFolder")]
        public string RootFolder { get; set; }

        /// <summary>
        /// Папка со скриптами для Jsa
        /// </summary>
        [Key("jsaScriptingFolder")]
        public string JsaScriptingFolder { get; set; }

        /// <summary>
        /// URL сайта
        /// </summary>
        [Key("site")]
        public string Site { get; set; }

        /// <summary>
        /// Цель сканирования
        /// </summary>
        [Key("actualScanTarget")]
        public string ActualScanTarget { get; set; }

        /// <summary>
        /// Учитывать пометки в политике анализатора
        /// </summary>
        [Key("useSecurityPolicies")]
        public bool UseSecurityPolicies { get; set; }

        /// <summary>
        /// Игнорируемые форматы файлов
        /// </summary>
        [Key("skipFileFormats")]
        public IReadOnlyCollection<string> SkipFileFormats { get; set; }

        /// <summary>
        /// Игнорируемые папки и файлы
        /// </summary>
        [Key("skipFilesFolders")]
        public IReadOnlyCollection<string> SkipFilesFolders { get; set; }

        /// <summary>
        /// Содержимое .gitignore файла
        /// </summary>
        [Key("fileFolderExclusions")]
        public string FileFolderExclusions { get; set; }

        /// <summary>
        /// Отключённые типы
        /// </summary>
        [Key("disabledTypes")]
        public IReadOnlyCollection<string> DisabledTypes { get; set; }

        /// <summary>
        /// Скрыть подозрительные уязвимости
        /// </summary>
        [Key("hideSuspectedVulnerabilities")]
        public bool HideSuspectedVulnerabilities { get; set; }

        /// <summary>
        /// Тип источника проекта
        /// </summary>
        [Key("sourceType"), JsonProperty("SourceType")]
        public SourceType SourceType { get; set; }

        /// <summary>
        /// Настройки для подключения к системам контроля версий
        /// </summary>
        [Key("vcsConnectionSettings")]
        public VcsConnectionSettings VcsConnectionSettings { get; set; }

        /// <summary>
        /// Таймаут аннотирования графа кода
        /// </summary>
        [Key("preprocessingTimeout")]
        public int PreprocessingTimeout { get; set; }

        /// <summary>
        /// Отправить отчёты по результатам сканирования на почту
        /// </summary>
        [Key("sendEmailWithReportsAfterScan")]
        public bool SendEmailWithReportsAfterScan { get; set; }

        /// <summary>
        /// Запустить автопроверку по отчёту
        /// </summary>
        [Key("runAutocheckAfterScan")]
        public bool RunAutocheckAfterScan { get; set; }

        /// <summary>
        /// Сжимать отчёт
        /// </summary>
        [Key("compressReport")]
        public bool CompressReport { get; set; }

        /// <summary>
        /// Папка для хранения временных файлов.
        /// Если содержит путь к диску U:\, то это значит, что будет создаваться подключаемый
        /// виртуальный диск с данной меткой, в котором будут размещаться файлы.
        /// </summary>
        [Key("tempDir")]
        public string TempDir { get; set; }

        /// <summary>
        /// Флаг использования интеграции с тикет-системой после сканирования.
        /// </summary>
        [Key("useIssueTrackerIntegration")]
        public bool UseIssueTrackerIntegration { get; set; }

        /// <summary>
        /// Флаг игнорирования файлов из .gitignore
        /// </summary>
        [Key("skipGitIgnoreFiles")]
        public bool SkipGitIgnoreFiles { get; set; }

        /// <summary>
        /// Список отключённых паттернов
        /// </summary>
        [Key("disabledPatterns")]
        public IList<string> DisabledPatterns { get; set; }
        
        /// <summary>
        /// Список включённых паттернов
        /// </summary>
        [Key("enabledPatterns")]
        public IList<string> EnabledPatterns { get; set; }
        
        /// <summary>
        /// Параметры рассылки отчётов
        /// </summary>
        [Key("reportMailSenderParameters")]
        public ReportMailSenderParameters ReportMailSenderParameters { get; set; }

        /// <summary>
        /// This is computed from ScanAppType and is not serialized. It is true when any flag other
        /// than BlackBox is set. For example, BlackBox alone gives false, while BlackBox | PmTaint
        /// gives true.
        /// </summary>
        [IgnoreMember]
        public bool IsStaticScanEnabled
        {
            get
            {
                var t = ScanAppType;
                // Clears only the BlackBox bits so that the remaining bits decide whether any
                // static scan was chosen.
                t &= ~ScanAppType.BlackBox;
                return !t.Equals(ScanAppType.None);
            }
        }

        /// <summary>
        /// This is computed and not serialized. It can be true together with IsStaticScanEnabled
        /// when the flags mix both kinds.
        /// </summary>
        [IgnoreMember]
        public bool IsBlackBoxScanEnabled => ScanAppType.HasFlag(ScanAppType.BlackBox);
    }
}

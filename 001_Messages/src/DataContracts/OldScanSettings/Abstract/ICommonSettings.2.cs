using System;
using System.Collections.Generic;
using System.ComponentModel;
using MessagePack;
using Messages.DataContracts.Enums;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanSettings;
using Newtonsoft.Json;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    /// <summary>
    /// Base of every settings interface here. With Union tag 0, MessagePack always reads these
    /// settings back as ScanSettings, whichever interface the field is declared as. A property with
    /// only a getter cannot be filled from incoming data through this interface.
    /// </summary>
    [Union(0, typeof(ScanSettings))]
    public interface ICommonSettings
    {
        /// <summary>
        /// Количество потоков технологического сканирования.
        /// </summary>
        /// <remarks>
        /// Если UI не отправил данные (или отправил 0 в ошибочной ситуации), возвращает разумное количество потоков 
        /// по умолчанию, рассчитанное скриптами Updater-а.
        /// </remarks>
        [JsonIgnore]
        int ThreadCount { get; set; }

        /// <summary>
        /// Область.
        /// </summary>
        string Scope { get; set; }

        /// <summary>
        /// Язык программирования, определяется на основе платформы и фактических файлов, которые получим по итогу скачивания.
        /// </summary>
        [DefaultValue(ProgrammingLanguage.None)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        ProgrammingLanguage ProgrammingLanguage { get; set; }

        /// <summary>
        /// A flags set, so one settings object can ask for several analyses, for example Java |
        /// Configuration = 8 | 2 = 10.
        /// </summary>
        ScanAppType ScanAppType { get; set; }
        string RootFolder { get; set; }

        /// <summary>
        /// Сканируемый сайт.
        /// </summary>
        string Site { get; set; }

        /// <summary>
        /// This and ActualScanTarget are two independent settable properties and may hold different
        /// values.
        /// </summary>
        string ScanTarget { get; set; }

        string ActualScanTarget { get; set; }

        /// <summary>
        /// Параметры,которые передаются пользователем.
        /// </summary>
        string CustomParameters { get; set; }

        /// <summary>
        /// Таймаут работы одного юнита.
        /// </summary>
        /// <remarks>
        /// Не используется.
        /// </remarks>
        [Obsolete("not currently used")]
        [JsonIgnore]
        long ScanUnitTimeout { get; set; }

        /// <summary>
        /// Marked Obsolete but still part of the interface, so every implementation must keep it.
        /// </summary>
        [Obsolete("not currently used")]
        bool UseIncrementalScan { get; set; }

        /// <summary>
        /// Same as above: obsolete, but still a member that implementations must provide.
        /// </summary>
        [Obsolete("not currently used")]
        bool FullRescanOnNewFilesAdded { get; set; }

        /// <summary>
        /// Использование входной информации об уязвимостях для MATE (false - И.Ф. не используется).
        /// </summary>
        bool UseSecurityPolicies { get; set; }

        /// <summary>
        /// Использование дополнительных правил обнаружения/подавления уязвимостей для MATE.
        /// </summary>
        bool UseSastRules { get; set; }

        /// <summary>
        /// Файлы, исключаемые из сканирования, заданные по расширениям.
        /// </summary>
        IReadOnlyCollection<string> SkipFileFormats { get; set; }

        /// <summary>
        /// Файлы/папки, исключаемые из сканирования.
        /// </summary>
        IReadOnlyCollection<string> SkipFilesFolders { get; set; }

        /// <summary>
        /// Файлы/папки, исключаемые из сканирования - для legacy с eparser).
        /// </summary>
        /// <remarks>
        /// В совместимости с eparser формат:
        /// - игнорирование вида "*.js";"CVS";"/MyProject/bin/",
        /// - проверки только для вида "/MyProject/src/|*.aspx|*.cs".
        /// </remarks>
        string FileFolderExclusions { get; set; }

        /// <summary>
        /// Типы уязвимостей, исключаемые из сканирования, элемент не пересекается с GroupTypesIds.
        /// Значение 0 - отсутствие ограничения/не определено.
        /// </summary>
        IReadOnlyCollection<string> DisabledTypes { get; set; }

        /// <summary>
        /// Не выводить неподтверждённые уязвимости.
        /// </summary>
        bool HideSuspectedVulnerabilities { get; set; }

        /// <summary>
        /// Has no setter, so the implementation computes the value; a sender cannot set it.
        /// </summary>
        bool IsStaticScanEnabled { get; }

        /// <summary>
        /// Also has no setter, so it is derived like the static flag above.
        /// </summary>
        bool IsBlackBoxScanEnabled { get; }

        /// <summary>
        /// Настройки источника контроля версий.
        /// </summary>
        SourceControlSettings SourceControlSettings { get; set; }

        /// <summary>
        /// Настройки источника сканирования.
        /// </summary>
        SourceSettings SourceSettings { get; set; }

        /// <summary>
        /// Таймаут препроцессинга в секундах.
        /// </summary>
        /// <remarks>
        /// Определяет максимальное время выполнения препроцессинга.
        /// </remarks>
        int PreprocessingTimeout { get; set; }

        /// <summary>
        /// Отправлять письмо с результатами сканирования.
        /// </summary>
        bool SendEmailWithReportsAfterScan { get; set; }

        /// <summary>
        /// Запустить повторное аудирование результатов сканирования.
        /// </summary>
        bool RunAutocheckAfterScan { get; set; }

        /// <summary>
        /// Флаг компрессии результатов сканирования.
        /// </summary>
        bool CompressReport { get; set; }

        /// <summary>
        /// Учитывать результаты предыдущего сканирования при пересканировании.
        /// </summary>
        bool? ConsiderPreviousScan { get; set; }

        /// <summary>
        /// Директория для временных файлов, генерируемых в процессе препроцессинга.
        /// </summary>
        string TempDir { get; set; }

        /// <summary>
        /// Использование интеграции с трекером дефектов
        /// </summary>
        bool UseIssueTrackerIntegration { get; set; }

        /// <summary>
        /// Игнорировать файлы г-ignor-а.
        /// </summary>
        bool SkipGitIgnoreFiles { get; set; }
    }
}

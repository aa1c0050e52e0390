using MessagePack;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    /// <summary>
    /// Adds source-code options on top of ICommonSettings. The Java, .NET, binary, config and
    /// PmTaint settings derive from it, but the black-box settings do not.
    /// </summary>
    [Union(0, typeof(ScanSettings))]
    public interface ISourceScanSettings : ICommonSettings
    {
        /// <summary>
        /// Распаковка исходных кодов библиотек.
        /// </summary>
        bool IsUnpackUserPackages { get; set; }

        /// <summary>
        /// Загрузка недостающих сторонних компонентов проекта.
        /// </summary>
        bool IsDownloadDependencies { get; set; }
        
        /// <summary>
        /// Генерировать граф компонентов и зависимостей.
        /// </summary>
        bool IsGraphEnabled { get; set; }

        /// <summary>
        /// Использовать методы с публичной областью видимости для анализа.
        /// </summary>
        bool IsUsePublicAnalysisMethod { get; set; }

        /// <summary>
        /// Использовать пользовательские точки входа для анализа.
        /// </summary>
        bool IsUseEntryAnalysisPoint { get; set; }
    }
}

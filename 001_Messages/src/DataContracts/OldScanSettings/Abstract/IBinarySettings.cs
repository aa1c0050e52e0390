using MessagePack;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    /// <summary>
    /// Union tag 0 maps to ScanSettings, so MessagePack reads this interface back as that class.
    /// </summary>
    [Union(0, typeof(ScanSettings))]
    public interface IBinarySettings : ISourceScanSettings
    {
        /// <summary>
        /// Обнаружение и анализ бинарных уязвимостей.
        /// </summary>
        bool IsUseIssueScan { get; set; }

        /// <summary>
        /// Обнаружение уязвимостей на основе форвардного анализа потока данных (TaintFlow).
        /// </summary>
        bool IsUseTaintScan { get; set; }

        /// <summary>
        /// Поиск паттернов в бинарных файлах
        /// </summary>
        bool IsUsePatternmatchingScan { get; set; }
    }
}

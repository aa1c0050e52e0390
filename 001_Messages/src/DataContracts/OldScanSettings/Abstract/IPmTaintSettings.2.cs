using System.Collections.Generic;
using MessagePack;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    /// <summary>
    /// Union tag 0 maps to ScanSettings. The three switches below are independent of one another.
    /// </summary>
    [Union(0, typeof(ScanSettings))]
    public interface IPmTaintSettings : ISourceScanSettings
    {
        /// <summary>
        /// Уязвимости по методам.
        /// </summary>
        bool UsePmAnalysis { get; set; }

        /// <summary>
        /// Уязвимости по потокам.
        /// </summary>
        bool UseTaintAnalysis { get; set; }

        /// <summary>
        /// Обработка пользовательских правил PM.
        /// </summary>
        bool UseCustomPmRules { get; set; }

        IList<string> DisabledPatterns { get; set; }

        IList<string> EnabledPatterns { get; set; }
    }
}

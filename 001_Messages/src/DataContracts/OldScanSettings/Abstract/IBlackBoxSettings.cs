using System.Collections.Generic;
using AI.Domain.ScanSettings.BlackBox;
using AI.Domain.ScanSettings.BlackBox.Enums;
using MessagePack;
using Messages.AI2;

namespace Messages.DataContracts.OldScanSettings.Abstract
{
    /// <summary>
    /// Union tag 0 maps to ScanSettings. This interface derives from ICommonSettings directly, not
    /// from ISourceScanSettings, so it has no source-code options.
    /// </summary>
    [Union(0, typeof(ScanSettings))]

    public interface IBlackBoxSettings : ICommonSettings
    {
        /// <summary>
        /// Спектр сканирования.
        /// </summary>
        /// <remarks>
        /// Значение &lt; 0, если в настройках было обнаружено несоответствие между Modules и LevelDescriptor и работа
        /// сканера с такими настройками остановлена.
        /// </remarks>
        BlackBoxScanLevel Level { get; set; }

        /// <summary>
        /// Признак анализа "мягкости" транспортного протокола Web-сервера на предмет возможной атаки SSL.
        /// </summary>
        bool SslCheck { get; set; }

        ScanScope ScanScope { get; set; }

        /// <summary>
        /// Black-listed and white-listed addresses are kept in two separate collections of
        /// BlackBoxAddress.
        /// </summary>
        IReadOnlyCollection<BlackBoxAddress> BlackListedAddresses { get; set; }

        IReadOnlyCollection<BlackBoxAddress> WhiteListedAddresses { get; set; }

        /// <summary>
        /// Each custom header entry is a string array.
        /// </summary>
        List<string[]> CustomHeaders { get; set; }

        BlackBoxAuthentication Authentication { get; set; }

        BlackBoxProxySettings ProxySettings { get; set; }

        string ConfigurationPath { get; set; }

        string BindAddress { get; set; }
    }
}

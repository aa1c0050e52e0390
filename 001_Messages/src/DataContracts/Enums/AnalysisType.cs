using System;

namespace Messages.DataContracts.Enums
{
    /// <summary>
    /// Типы детализации модели данных.
    /// </summary>
    [Flags]
    public enum AnalysisType : byte
    {
        /// <summary>
        /// Не выбран.
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Старт от всех методов.
        /// </summary>
        StartFromInputPoints = 0x01,

        /// <summary>
        /// Анализ модели приложения по всех публичным методам проекта.
        /// </summary>
        StartFromPubProtectMethods = 0x02,

        /// <summary>
        /// Старт от опасных для использования в От всех методов.
        /// </summary>
        StartFromVulnerableFunctions = 0x04
    }

}

using System;

namespace Messages.DataContracts.Enums
{
    /// <summary>
    /// Состояния результата сканирования.
    /// </summary>
    /// <remarks>
    /// Не сериализуется в ответе метода getResultData, т.к. приводит к разрыву соединения.
    /// </remarks>
    [Flags]
    public enum ScanResultState : uint
    {
        /// <summary>
        /// Очистка по состоянию - не определено.
        /// </summary>
        None = 0u,

        /// <summary>
        /// Результат неточный - не были получены выходные данные сканирования.
        /// </summary>
        Inaccurate = 0b_0000_0000_0000_0000_0000_0000_0000_0001u,

        /// <summary>
        /// Инкрементное сканирование.
        /// </summary>
        Incremental = 0b_0000_0000_0000_0000_0000_0000_0000_0010u,

        /// <summary>
        /// Результат неккоректен - результаты сканирования не будут опубликованы.
        /// </summary>
        Incorrect = 0b_0000_0000_0000_0000_0000_0000_0000_0100u
    }
}

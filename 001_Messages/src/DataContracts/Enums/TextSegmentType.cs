namespace Messages.DataContracts.Enums
{
    /// <summary>
    /// Очистка по типу сегмента.
    /// </summary>
    public enum TextSegmentType
    {
        /// <summary>
        /// Необработанное.
        /// </summary>
        None = 0,

        /// <summary>
        /// EntryPoint (1) and DataEntryPoint (2) are separate values. All numbers 0 to 5 are
        /// explicit.
        /// </summary>
        EntryPoint = 1,

        /// <summary>
        /// Источник.
        /// </summary>
        DataEntryPoint = 2,

        /// <summary>
        /// Операция.
        /// </summary>
        DataOperation = 3,

        /// <summary>
        /// Критичный метод-сток.
        /// </summary>
        PVF = 4,

        /// <summary>
        /// Рекомендуемое место доработки.
        /// </summary>
        BestPlaceToFix = 5
    }
}

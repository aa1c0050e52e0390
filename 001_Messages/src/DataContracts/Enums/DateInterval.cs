namespace Messages.DataContracts.Enums
{
    /// <summary>
    /// Интервалы времени для компонента "Теперь"
    /// </summary>
    public enum DateInterval
    {
        /// <summary>
        /// Секунда.
        /// </summary>
        Second = 0,

        /// <summary>
        /// Минута.
        /// </summary>
        Minute,

        /// <summary>
        /// Час.
        /// </summary>
        Hour,

        /// <summary>
        /// День.
        /// </summary>
        Day,

        /// <summary>
        /// Неделя.
        /// </summary>
        Week,

        /// <summary>
        /// Месяц.
        /// </summary>
        Month,

        /// <summary>
        /// Год.
        /// </summary>
        Year
    }
}

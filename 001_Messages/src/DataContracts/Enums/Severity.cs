namespace Messages.DataContracts.Enums
{
    /// <summary>
    /// Степени опасности уязвимости.
    /// </summary>
    /// <remarks>
    /// Serializes using EnumDescriptionConverter.
    /// </remarks>
    public enum Severity : byte
    {
        /// <summary>
        /// Не известно опасности при изучении обстоятельств уязвимости.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Low to High run 1 to 3, so comparing the numbers orders by danger. Unknown, at 0, sorts
        /// below Low.
        /// </summary>
        Low = 1,

        Medium = 2,

        High = 3
    }
}

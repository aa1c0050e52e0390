namespace Messages.DataContracts.AssistantTips
{
    /// <summary>
    /// Assistant's analysis required state.
    /// </summary>
    public enum AssistantTipState
    {
        /// <summary>
        /// Не проанализировано ассистентом.
        /// </summary>
        Active = 0,

        /// <summary>
        /// Проанализировано ассистентом.
        /// </summary>
        Solved = 1,

        /// <summary>
        /// Numbers are explicit, so stored states keep their meaning if members move. Ignored has
        /// no summary but keeps 2.
        /// </summary>
        Ignored = 2,

        /// <summary>
        /// Уязвимость была удалена из баз с исходниками без проверки либо после проверки - нужно сбросить
        /// Характерный признак, что уязвимость была удалена из баз при отключении кэша
        /// </summary>
        Deprecated = 3
    }
}

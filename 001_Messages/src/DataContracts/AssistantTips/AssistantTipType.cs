namespace Messages.DataContracts.AssistantTips
{
    /// <summary>
    /// Different types of assistants
    /// </summary>
    public enum AssistantTipType : byte
    {
        /// <summary>
        /// Toxin PoC exploit generator | Генератор "ядов" для проверки
        /// </summary>
        Exploit = 0,

        /// <summary>
        /// Символьное выполнение
        /// </summary>
        Predicate = 1,

        /// <summary>
        /// Поиск дубликатов
        /// </summary>
        SimilarIssues = 2
    }
}

namespace Messages.DataContracts.AssistantTips.Notifications
{
    /// <summary>
    /// Byte code the UI uses to tell events apart. Numbers are explicit, so a new event takes the
    /// next free value, 4.
    /// </summary>
    public enum AssistantNotificationType : byte
    {
        /// <summary>
        /// Уязвимости были обнаружены
        /// </summary>
        TipsWereFound = 0,

        /// <summary>
        /// Найдены схожие уязвимости с уязвимостями ложно-положительных детектов
        /// </summary>
        SimilarIssuesFound = 1,

        /// <summary>
        /// Изменилась доступность поиска дубликатов
        /// </summary>
        TipsAvailabilityChanged = 2,

        /// <summary>
        /// Для одной из найденных уязвимостей есть параметры компенсаций.
        /// </summary>
        QuickFixTipsUpdated = 3
    }
}

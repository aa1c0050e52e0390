namespace Messages.DataContracts.AssistantTips.Notifications
{
    /// <summary>
    /// This is the only member shared by all assistant notifications, so a receiver branches on it.
    /// </summary>
    public interface IAssistantNotification
    {
        /// <summary>
        /// Тип нотификации - даёт понять UI, какое событие произошло.
        /// </summary>
        AssistantNotificationType NotificationType { get; set; }
    }
}

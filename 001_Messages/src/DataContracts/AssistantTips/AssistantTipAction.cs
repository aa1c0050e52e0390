using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Messages.DataContracts.AssistantTips
{
    /// <summary>
    /// Auto-triage action.
    /// Автоматическое решение ассистента
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AssistantTipAction
    {
        /// <summary>
        /// Approve the vulnerability
        /// Подтвердить уязвимость.
        /// </summary>
        Approve,

        /// <summary>
        /// Discard the vulnerability
        /// Отклонить уязвимость.
        /// </summary>
        Discard,

        /// <summary>
        /// Both actions are allowed
        /// Оба действия доступны
        /// </summary>
        Both
    }
}

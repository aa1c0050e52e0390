using Messages.DataContracts.Description.Enums;

namespace Messages.DataContracts.Description.Abstract
{
    /// <summary>
    /// Интерфейс описаний уязвимостей с полями по всем локализациям.
    /// </summary>
    public interface ILocalizedIssueDescription
    {
        /// <summary>
        /// Returns the description for one locale, looked up by its numeric lcid.
        /// </summary>
        DescriptionBaseValue this[int lcid] { get; }
    }
}

using System.Collections.Generic;
using AI.Domain.Issue;
using Messages.DataContracts.Description.Abstract;
using Messages.DataContracts.Issue;

namespace Repository.Common
{
    /// <summary>
    /// Сервис описаний типов уязвимостей
    /// </summary>
    public interface IDescriptionService
    {
        /// <summary>
        /// Возвращает уровень проблемы по ключу типа уязвимости
        /// </summary>
        /// <param name="issue"> Проблема </param>
        IssueLevel GetLevelForKey(IssueBase issue);

        /// <summary>
        /// Возвращает все описания типов уязвимостей
        /// </summary>
        IReadOnlyCollection<IssueDescriptionBase> GetDescriptions();

        /// <summary>
        /// Загрузка метаданных проблем
        /// </summary>
        IReadOnlyCollection<IssueBaseMetadata> GetMetadatas();
    }
}

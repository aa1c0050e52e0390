using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using AI.Domain.Branch;
using AI.Domain.Mailing;
using AI.Domain.Scan;
using Messages.DataContracts;
using Messages.DataContracts.Description;
using Messages.DataContracts.Description.Abstract;
using Messages.DataContracts.Enums;
using Messages.DataContracts.GlobalSettings;
using Messages.DataContracts.Issue;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.ScanSettings;

namespace Repository.Common
{
    /// <summary>
    /// Интерфейс, описывающий публичные операции глобальных настроек
    /// </summary>
    /// <remarks>Глобальные настроки располагаются в служебном Mongo-репозитории, не относящемся к конкретным проектам.</remarks>
    public interface IGlobalRepositoryAsync : IGlobalRepositoryBase
    {
        /// <summary>
        /// Загружает набор метаданных проблем
        /// </summary>
        Task<IReadOnlyCollection<IssueBaseMetadata>> GetIssueMetadatasAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Загружает набор метаданных проблем
        /// </summary>
        /// <param name="keys">Ключи проблемы</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<IssueBaseMetadata>> GetIssueMetadatasAsync(IReadOnlyCollection<string> keys, CancellationToken cancellationToken);

        /// <summary>
        /// Загружает профили рассылки
        /// </summary>
        Task<IReadOnlyCollection<MailProfile>> GetAllMailProfilesAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Загружает профиль рассылки по уникальному идентификатору
        /// </summary>
        /// <param name="mailProfileId">Уникальный идентификатор профиля рассылки</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<MailProfile> GetMailProfileAsync(Guid mailProfileId, CancellationToken cancellationToken);

        /// <summary>
        /// Загружает профиль рассылки по имени профиля
        /// </summary>
        /// <param name="mailProfileName">Имя профиля рассылки</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<MailProfile> GetMailProfileByNameAsync(string mailProfileName, CancellationToken cancellationToken);

        /// <summary>
        /// Добавляет профиль рассылки
        /// </summary>
        /// <param name="mailProfile">Профиль рассылки</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task AddMailProfileAsync(MailProfile mailProfile, CancellationToken cancellationToken);

        /// <summary>
        /// Обновляет поля указанного профиля рассылки
        /// </summary>
        /// <param name="mailProfile">Обновляемый профиль рассылки</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task UpdateMailProfileAsync(MailProfile mailProfile, CancellationToken cancellationToken);

        /// <summary>
        /// Удаляет профиль рассылки
        /// </summary>
        /// <param name="mailProfileId">Уникальный идентификатор удаляемого профиля рассылки</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<Guid> DeleteMailProfileAsync(Guid mailProfileId, CancellationToken cancellationToken);

        /// <summary>
        /// Возвращает список проектов, в которых выбрана указанная рассылка
        /// </summary>
        /// <param name="mailProfileId">Уникальный идентификатор профиля рассылок</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<BriefProjectInfo>> GetAllProjectsWhereMailProfileUsedAsync(Guid mailProfileId, CancellationToken cancellationToken);

        /// <summary>
        /// Сохранение правил для типа SAST
        /// </summary>
        /// <param name="rules">Строка правил</param>
        /// <param name="type">тип SAST</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task SaveSastRulesAsync(string rules, ScanAppType type, CancellationToken cancellationToken);

        /// <summary>
        /// Получение правил для типа SAST
        /// </summary>
        /// <param name="type">тип SAST</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<string> GetSastRulesAsync(ScanAppType type, CancellationToken cancellationToken);

        /// <summary>
        /// Получение правил по всем типам SAST
        /// </summary>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyDictionary<ScanAppType, string>> GetSastRulesAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Загружает информацию обо всех проектах на основании списка идентификаторов
        /// </summary>
        /// <param name="filterProjectIds">Список проектов для выборки. Если список пустой, выборка осуществляется по всем проектам</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<Project>> GetProjectsAsync(IReadOnlyCollection<Guid> filterProjectIds = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Загружает информацию только по проектам черновикам
        /// </summary>
        /// <param name="filterProjectIds">Список проектов для выборки. Если список пустой, выборка осуществляется по всем проектам</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<Project>> GetDraftProjectsAsync(IReadOnlyCollection<Guid> filterProjectIds = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Загружает перечень идентификаторов проектов черновиков
        /// </summary>
        /// <param name="expirationInterval">Интервал (в часах) между создаением и текущим временем, превышение которого исключает проект из перечня очищаемых.</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<Guid>> GetDraftProjectIdsAsync(int expirationInterval, CancellationToken cancellationToken);

        /// <summary>
        /// Загружает перечень идентификаторов проектов черновиков
        /// </summary>
        /// <param name="filterProjectIds">Список проектов для выборки. Если список пустой, выборка осуществляется по всем проектам</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<Guid>> GetDraftProjectIdsAsync(IReadOnlyCollection<Guid> filterProjectIds = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Загружает перечень идентификаторов проектов с информацией о том, были ли проекты просканированы или нет
        /// </summary>
        /// <param name="expirationInterval">Интервал (в часах) между созданием и текущим временем, превышение которого исключает проект из перечня очищаемых.</param>
        /// <param name="wereScanned">Искать ли только просканированные проекты</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<Guid>> GetDisposableProjectIdsAsync(int expirationInterval, bool wereScanned, CancellationToken cancellationToken);
        
        /// <summary>
        /// Загружает перечень идентификаторов всех проектов сгруппированных по состоянию результата их последнего сканирования
        /// </summary>
        /// <param name="cancellationToken">Отменяющий токен</param>
        /// <returns>Перечень идентификаторов всех проектов сгруппированных по состоянию результата их последнего сканирования</returns>
        Task<IReadOnlyCollection<Guid>> GetDisposableProjectIdsAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Создает репозиторий проекта
        /// </summary>
        IProjectRepositoryAsync GetProjectRepository(Guid projectId);

        /// <summary>
        /// Репозиторий для работы с настройками сканирования
        /// </summary>
        IScanSettingsRepositoryAsync ScanSettingsRepository { get; }

        /// <summary>
        /// Репозиторий для работы с результатами сканирования
        /// </summary>
        IScanResultRepository ScanResultRepository { get; }

        /// <summary>
        /// Загружает количество проектов
        /// </summary>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<int> GetProjectsCountAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Выполняет настройку БД, соответствующей указанному проекту, для служебных целей
        /// </summary>
        /// <param name="project">Проект, информация для помещения в индекс по данным проекта</param>
        /// <param name="scanSettings">Настройки проекта</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task AddProjectAsync(Project project, ScanSettings scanSettings, CancellationToken cancellationToken);

        /// <summary>
        /// Удаляет созданную для служебных целей БД, соответствующую указанному проекту
        /// </summary>
        /// <param name="projectId">Проект, для которого был удален другой служебный репозиторий</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task DeleteProjectAsync(Guid projectId, CancellationToken cancellationToken);

        /// <summary>
        /// Обновляет информацию о проекте
        /// </summary>
        /// <param name="project">Информация о проекте</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<bool> UpdateProjectAsync(Project project, CancellationToken cancellationToken);

        /// <summary>
        /// Выполняет выборку названия проекта по его идентификатору
        /// </summary>
        /// <param name="projectId">Уникальный идентификатор проекта</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<string> GetProjectNameAsync(Guid projectId, CancellationToken cancellationToken);

        /// <summary>
        /// Загружает тип проекта по идентификатору
        /// </summary>
        /// <param name="projectId">Уникальный идентификатор проекта</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<ProjectType> GetProjectTypeAsync(Guid projectId, CancellationToken cancellationToken);

        /// <summary>
        /// Выполняет выборку информации о проекте из индексной таблицы на основании его имени
        /// </summary>
        /// <param name="name">Имя проекта, по которому осуществляется поиск</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<Project> GetProjectByNameAsync(string name, CancellationToken cancellationToken);

        /// <summary>
        /// Возвращает корректное имя для нового проекта
        /// </summary>
        /// <param name="initialName">Имя проекта, по которому необходимо подбирать корректное</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<string> GetCorrectNameForNewProjectAsync(string initialName, CancellationToken cancellationToken);

        /// <summary>
        /// Существует ли проект с заданным именем
        /// </summary>
        /// <param name="projectName">Проверяемое имя проекта</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<bool> IsProjectExistsAsync(string projectName, CancellationToken cancellationToken);

        /// <summary>
        /// Проверяет существует ли проект с указанным идентификатором
        /// </summary>
        /// <param name="projectId">Уникальный идентификатор проекта</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<bool> IsProjectExistsAsync(Guid projectId, CancellationToken cancellationToken);

        /// <summary>
        /// Проверяет, что имя проекта доступно для использования
        /// </summary>
        /// <param name="projectId">Уникальный идентификатор проекта</param>
        /// <param name="projectName">Имя проекта</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<bool> IsProjectNameAvailableAsync(Guid projectId, string projectName, CancellationToken cancellationToken);

        /// <summary>
        /// Загружает набор описаний проблем из БД и возвращает список с объектами.
        /// </summary>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<IssueDescriptionBase>> GetIssueDescriptionsAsync(CancellationToken cancellationToken);
        
        /// <summary>
        /// Загружает набор описаний проблем из БД и возвращает список с объектами.
        /// </summary>
        /// <param name="keys">Ключи проблем</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<IssueDescriptionBase>> GetIssueDescriptionsAsync(IReadOnlyCollection<string> keys, CancellationToken cancellationToken);

        /// <summary>
        /// Загружает результаты сканирования
        /// </summary>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<ScanResult>> GetActiveScanResultAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Загружает идентификаторы проектов, пользователя и ветки для сканирований
        /// </summary>
        /// <param name="scanResultIds">Уникальные идентификаторы сканирований</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<(Guid projectId, Guid userId, Guid branchId, ScanProgress state)>> GetScanResultBranchIdsAsync(IReadOnlyCollection<Guid> scanResultIds, CancellationToken cancellationToken);

        /// <summary>
        /// Загружает результаты сканирования по идентификаторам
        /// </summary>
        /// <param name="ids">Уникальные идентификаторы сканирования</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<ScanResult>> GetScanResultsAsync(IReadOnlyCollection<Guid> ids, CancellationToken cancellationToken);

        /// <summary>
        /// Загружает ветки проектов из всех результатов сканирования в порядке убывания по общему количеству уязвимостей
        /// </summary>
        /// <param name="branchesIds">Список идетификаторов веток</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<TopVulnerabilityProjects>> GetBranchesWithScanResultsAsync(IReadOnlyCollection<Guid> branchesIds, CancellationToken cancellationToken);
        
        /// <summary>
        /// Загружает ветви проектов из всех результатов сканирования в порядке убывания по дате сканирования
        /// </summary>
        /// <param name="branchesIds">Список идетификаторов веток</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<BranchWithScanInfo>> GetBranchesWithScanInfoAsync(IEnumerable<Guid> branchesIds, CancellationToken cancellationToken);
        
        /// <summary>
        /// Получает идентификаторы результатов сканирования относящихся к ветке
        /// </summary>
        /// <param name="scanResultId">Уникальный идентификатор результата сканирования</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<Guid>> GetNextScanResultIdsAsync(Guid scanResultId, CancellationToken cancellationToken);

        /// <summary>
        /// Загружает указанные правила по идентификаторам
        /// </summary>
        /// <param name="ids">Уникальные идентификаторы правил</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<PmRule>> GetPmRulesAsync(IReadOnlyCollection<string> ids, CancellationToken cancellationToken);

        /// <summary>
        /// Загружает все правила поиска внешних данных
        /// </summary>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<PmRule>> GetPmRulesAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Загружает правило поиска внешних данных по уникальному ключу
        /// </summary>
        /// <param name="id">Уникальный ключ правила</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<PmRule> GetPmRuleAsync(string id, CancellationToken cancellationToken);
        
        /// <summary>
        /// Загружает правило поиска внешних данных по названию правила
        /// </summary>
        /// <param name="name">Название правила</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<PmRule> GetPmRuleByNameAsync(string name, CancellationToken cancellationToken);
        
        /// <summary>
        /// Загружает правила поиска внешних данных по типу уязвимости
        /// </summary>
        /// <param name="id">Уникальный идентификатор типа уязвимости</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<IReadOnlyCollection<PmRule>> GetPmRuleByVulnerTypeIdAsync(Guid id, CancellationToken cancellationToken);

        /// <summary>
        /// Добавляет новое правило поиска внешнего данных в хранилище
        /// </summary>
        /// <param name="pattern">Новое правило</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task AddPmRuleAsync(PmRule pattern, CancellationToken cancellationToken);
        
        /// <summary>
        /// Добавляет список новых правил поиска внешних данных в хранилище
        /// </summary>
        /// <param name="patterns">Новые правила</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task AddPmRulesAsync(IReadOnlyCollection<PmRule> patterns, CancellationToken cancellationToken);

        /// <summary>
        /// Удаляет правило поиска внешних данных из хранилища
        /// </summary>
        /// <param name="id">Уникальный ключ удаляемого правила</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task DeletePmRuleAsync(string id, CancellationToken cancellationToken);
        
        /// <summary>
        /// Проверяет существует ли правило с таким идентификатором
        /// </summary>
        /// <param name="id">Уникальный ключ проверяемого правила</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<bool> IsPmRuleExistsAsync(string id, CancellationToken cancellationToken);
        
        /// <summary>
        /// Обновляет правило поиска внешнего данных в хранилище
        /// </summary>
        /// <param name="pattern">Обновляемое правило</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task UpdatePmRuleAsync(PmRule pattern, CancellationToken cancellationToken);
        
        /// <summary>
        /// Обновляет список правил поиска внешних данных в хранилище
        /// </summary>
        /// <param name="patterns">Обновляемые правила</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task UpdatePmRulesAsync(IReadOnlyCollection<PmRule> patterns, CancellationToken cancellationToken);

        /// <summary>
        /// Удаляет правило поиска внешних данных из хранилища
        /// </summary>
        /// <param name="pattern">Удаляемого правило</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task DeletePmRuleAsync(PmRule pattern, CancellationToken cancellationToken);

        /// <summary>
        /// Выполняет проверку наличия проблемы в БД.
        /// </summary>
        /// <param name="issueId">Уникальный идентификатор проблемы</param>
        /// <param name="cancellationToken">Отменяющий токен</param>
        Task<bool> IsIssueExistsAsync(Guid issueId, CancellationToken cancellationToken);

        /// <summary>
        /// Gets branches where issues already exists.
        /// </summary>
        /// <param name="projectId"> Уникальный идентификатор проекта </param>
        /// <param name="branchId"> Уникальный идентификатор ветки, из которой берутся уязвимости </param>
        /// <param name="hashes"> Хеши, для которых необходимо получить уязвимости </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        /// <returns> Список веток с уязвимостями </returns>
        Task<IReadOnlyDictionary<Guid, IEnumerable<IssueBase>>> GetBranchesWithIssuesToSyncAsync(Guid projectId, Guid branchId, IEnumerable<string> hashes, CancellationToken cancellationToken = default);
    }
}

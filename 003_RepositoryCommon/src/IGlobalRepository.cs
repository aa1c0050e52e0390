using System;
using System.Collections.Generic;

using AI.Domain.Mailing;
using AI.Domain.Report;
using Messages.AI2;
using Messages.DataContracts;
using Messages.DataContracts.Description;
using Messages.DataContracts.Description.Abstract;
using Messages.DataContracts.Enums;
using Messages.DataContracts.GlobalSettings;
using Messages.DataContracts.Issue;
using Messages.DataContracts.PmTaint;
using Messages.DataContracts.Report;
using Messages.DataContracts.ScanSettings;
using Messages.DataContracts.SourcesSettings;
using UserReportParameters = Messages.DataContracts.Report.UserReportParameters;

namespace Repository.Common
{
    /// <summary>
    /// Интерфейс, описывающий публичные операции глобальных настроек
    /// </summary>
    /// <remarks>Глобальные настроки располагаются в служебном Mongo-репозитории, не относящемся к конкретным проектам.</remarks>
    public interface IGlobalRepository : IGlobalRepositoryBase
    {
        /// <summary>
        /// Загружает набор метаданных проблем из БД и возвращает список с объектами.
        /// </summary>
        IReadOnlyCollection<IssueBaseMetadata> GetIssueMetadatas();

        /// <summary>
        /// Загрузка шаблонов отчетов
        /// </summary>
        IReadOnlyCollection<ReportTemplate> GetReportTemplates();

        /// <summary>
        /// Сохранение шаблона отчета
        /// </summary>
        /// <param name="template">Новый шаблон отчета</param>
        void UpsertReportTemplate(ReportTemplate template);

        /// <summary>
        /// Сохранить шаблоны отчетов
        /// </summary>
        /// <param name="templates">Шаблоны отчетов</param>
        void SaveReportTemplates(IReadOnlyCollection<ReportTemplate> templates);

		/// <summary>
		/// Удалить шаблон отчета
		/// </summary>
		/// <param name="templateId">Шаблон отчета</param>
		bool DeleteReportTemplate(Guid templateId);

		/// <summary>
		/// Сохраняет пожьзовательские настройки во временной Mongo-базе
		/// </summary>
		void SaveGlobalSettings(GlobalSettings settings);

		/// <summary>
		/// Загружает глобальные пользовательские настройки
		/// </summary>
		GlobalSettings GetGlobalSettings();

        /// <summary>
        /// Сохраняет глобальные настройки сканирования во временной Mongo-базе
        /// </summary>
        /// <param name="settings">Глобальные настройки синхронизации</param>
        void SaveGlobalScanSettings(GlobalScanSettings settings);

        /// <summary>
        /// Загружает глобальные настройки сканирования
        /// </summary>
        GlobalScanSettings GetGlobalScanSettings();

		/// <summary>
		/// Сохранение правил для типа SAST
		/// </summary>
		/// <param name="rules">Строка правил</param>
		/// <param name="type">тип SAST</param>
		void SaveSastRules(string rules, ScanAppType type);

		/// <summary>
		/// Получение правил для типа SAST
		/// </summary>
		/// <param name="type">тип SAST</param>
		string GetSastRules(ScanAppType type);

		/// <summary>
		/// Получение правил по всем типам SAST
		/// </summary>
		IReadOnlyDictionary<ScanAppType, string> GetSastRules();

        /// <summary>
        /// Загружает все правила поиска внешних данных
        /// </summary>
        IReadOnlyCollection<PmRule> GetPmRules();

        /// <summary>
        /// Загружает правило поиска внешних данных по уникальному ключу
        /// </summary>
        /// <param name="id">Уникальный ключ правила</param>
        PmRule GetPmRule(string id);

        /// <summary>
        /// Добавляет новое правило поиска внешнего данных в хранилище
        /// </summary>
        /// <param name="pattern">Новое правило</param>
        void AddPmRule(PmRule pattern);
        
        /// <summary>
        /// Удаляет правило поиска внешних данных из хранилища
        /// </summary>
        /// <param name="patternKey">Уникальный ключ удаляемого правила</param>
        void DeletePmRule(string patternKey);
        
        /// <summary>
        /// Обновляет правило поиска внешнего данных в хранилище
        /// </summary>
        /// <param name="pattern">Обновляемое правило</param>
        void UpdatePmRule(PmRule pattern);

        /// <summary>
        /// Удаляет правило поиска внешних данных из хранилища
        /// </summary>
        /// <param name="pattern">Удаляемого правило</param>
        void DeletePmRule(PmRule pattern);

        /// <summary>
        /// Добавляет метаданные проблемы
        /// </summary>
        /// <param name="issueMetadata">Метаданные проблемы</param>
        void AddIssueMetadata(IssueBaseMetadata issueMetadata);

        /// <summary>
        /// Добавляет набор метаданных
        /// </summary>
        /// <param name="issueMetadatas">Список метаданных</param>
        void AddIssueMetadatas(IReadOnlyCollection<IssueBaseMetadata> issueMetadatas);

        /// <summary>
        /// Удаляет метаданные проблемы
        /// </summary>
        /// <param name="key">Ключ проблемы</param>
        void DeleteIssueMetadata(IssueTypeKey key);

        /// <summary>
        /// Обновляет метаданные проблемы
        /// </summary>
        /// <param name="issueMetadata">Обновленные метаданные проблемы</param>
        void UpdateIssueMetadata(IssueBaseMetadata issueMetadata);

        /// <summary>
        /// Удаляет метаданные проблемы
        /// </summary>
        /// <param name="issueMetadata">Удаляемые метаданные</param>
        void DeleteIssueMetadata(IssueBaseMetadata issueMetadata);

        /// <summary>
        /// Загружает набор описаний проблем из БД и возвращает список с объектами.
        /// </summary>
        IReadOnlyCollection<IssueDescriptionBase> GetIssueDescriptions();

        /// <summary>
        /// Добавляет описание проблемы
        /// </summary>
        /// <param name="issueDescription">Описание проблемы</param>
        void AddIssueDescription(IssueDescriptionBase issueDescription);

        /// <summary>
        /// Добавляет набор описаний
        /// </summary>
        /// <param name="issueDescriptions">Список описаний</param>
        void AddIssueDescriptions(IReadOnlyCollection<IssueDescriptionBase> issueDescriptions);

        /// <summary>
        /// Удаляет описание проблемы
        /// </summary>
        /// <param name="key">Ключ проблемы</param>
        void DeleteIssueDescription(IssueTypeKey key);

        /// <summary>
        /// Обновляет описание проблемы
        /// </summary>
        /// <param name="issueDescription">Обновленное описание проблемы</param>
        void UpdateIssueDescription(IssueDescriptionBase issueDescription);

        /// <summary>
        /// Удаляет описание проблемы
        /// </summary>
        /// <param name="issueDescription">Удаляемое описание</param>
        void DeleteIssueDescription(IssueDescriptionBase issueDescription);
		
        /// <summary>
        /// Выполняет настройку БД, соответствующей указанному проекту, для служебных целей
        /// </summary>
        /// <param name="project">Проект, информация для помещения в индекс по данным проекта</param>
        /// <param name="scanSettings">Настройки проекта</param>
        void AddProject(Project project, ScanSettings scanSettings);

        /// <summary>
        /// Удаляет созданную для служебных целей БД, соответствующую указанному проекту
        /// </summary>
        /// <param name="projectId">Проект, для которого был удален другой служебный репозиторий</param>
        void DeleteProject(Guid projectId);

        /// <summary>
        /// Создает репозиторий проекта
        /// </summary>
        IProjectRepository GetProjectRepository(Guid projectId);
		
		/// <summary>
		/// Загружает хранилище советов для ассистента
		/// </summary>
		IAssistantTipsStorage GetAssistantTipsStorage(Guid branchId);

        /// <summary>
        /// Возвращает уникальное корректное имя для нового проекта по указанному
        /// </summary>
        /// <param name="initialName">Имя проекта для создания</param>
        string GetCorrectNameForNewProject(string initialName);

        /// <summary>
        /// Существует ли проект с заданным именем
        /// </summary>
        /// <param name="projectName">Проверяемое имя проекта</param>
        bool IsProjectExists(string projectName);

        /// <summary>
        /// Проверить, существует ли проект с указанным именем, исключая сам проект
        /// </summary>
        bool IsProjectExistsExcludeProjectId(Guid projectId, string projectName);

        /// <summary>
        /// Выполняет выборку информации о проектах из индексной таблицы на основании списка идентификаторов проектов
        /// </summary>
        /// <param name="filterProjectIds">Список проектов для выборки. Если список пустой, осуществляется выборка всех проектов</param>
        IReadOnlyCollection<Project> GetProjects(Guid[] filterProjectIds = null);

        /// <summary>
        /// Загружает количество проектов
        /// </summary>
        int GetProjectsCount();

        /// <summary>
        /// Загружает сохраненные пользовательские параметры отчетов
        /// </summary>
        UserReportParameters GetReportParameters();

        /// <summary>
        /// Сохраняет пользовательские параметры отчетов. Если параметры уже хранились - происходит обновление параметров
        /// </summary>
        /// <param name="parameters">Параметры</param>
        bool UpsertReportParameters(UserReportParameters parameters);

        /// <summary>
        /// Looks sources settings up by their own id. GetBranchSourcesSettings resolves them from a
        /// branch id instead.
        /// </summary>
        SourcesSettings GetSourcesSettings(Guid sourcesSettingsId);

        /// <summary>
        /// Same lookup as GetSourcesSettings, but the record comes back as a byte array rather than
        /// a SourcesSettings object.
        /// </summary>
        byte[] GetSourcesSettingsRawData(Guid sourcesSettingsId);

        /// <summary>
        /// There is no id parameter, and the void return gives no signal of whether an existing
        /// record was matched.
        /// </summary>
        void UpdateSourcesSettings(SourcesSettings sourcesSettings);

        /// <summary>
        /// Resolves sources settings through a branch id rather than by settings id.
        /// </summary>
        SourcesSettings GetBranchSourcesSettings(Guid branchId);

        /// <summary>
        /// Gets branches where issues already exists.
        /// </summary>
        /// <param name="projectId"> Уникальный идентификатор проекта </param>
        /// <param name="branchId"> Уникальный идентификатор ветки, из которой берутся уязвимости </param>
        /// <param name="hashes"> Хеши, для которых необходимо получить уязвимости </param>
        /// <returns> Список веток с уязвимостями </returns>
        IReadOnlyDictionary<Guid, IEnumerable<IssueBase>> GetBranchesWithIssuesToSync(Guid projectId, Guid branchId, IEnumerable<string> hashes);
    }
}

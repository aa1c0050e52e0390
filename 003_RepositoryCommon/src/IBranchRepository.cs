using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AI.Domain.Branch;
using Messages.DataContracts.SourcesSettings;

namespace Repository.Common
{
    /// <summary>
    ///     Интерфейс для работы с ветками проектов
    /// </summary>
    public interface IBranchRepository
    {
        /// <summary>
        /// Unscoped: these two read every branch of every project. Unlike the project-level
        /// queries, the cancellation token has no default here, so callers must always pass one.
        /// </summary>
        Task<IReadOnlyCollection<Branch>> GetAllBranchesAsync(CancellationToken cancellationToken);
        /// <summary>
        /// Returns ids only, without loading branch data. Elsewhere in this interface, userId
        /// defaults to Guid.Empty, which the docs mark as an optional argument.
        /// </summary>
        Task<IReadOnlyCollection<Guid>> GetAllBranchesIdsAsync(CancellationToken cancellationToken);

        /// <summary>
        ///     Получение списка веток проекта
        /// </summary>
        /// <param name="projectId"> Уникальный идентификатор проекта </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<IReadOnlyCollection<Branch>> GetProjectBranchesAsync(Guid projectId, CancellationToken cancellationToken = default);

        /// <summary>
        ///     Получение списка уникальных идентификаторов веток проектов
        /// </summary>
        /// <param name="projectIds"> Уникальные идентификаторы проекта </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<IReadOnlyCollection<Guid>> GetProjectsBranchesIdsAsync(IEnumerable<Guid> projectIds, CancellationToken cancellationToken = default);

        /// <summary>
        ///     Получение списка основных веток на основе identifiers проектов
        /// </summary>
        /// <param name="projectIds"> Список уникальных идентификаторов проектов </param>
        /// <param name="userId"> Уникальный идентификатор пользователя, для которого выполняется запрос. Не обязательно. </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<IReadOnlyCollection<Branch>> GetWorkingBranchesAsync(IEnumerable<Guid> projectIds, Guid userId = default, CancellationToken cancellationToken = default);

        /// <summary>
        ///     Получение уникальных идентификаторов основных веток проектов
        /// </summary>
        /// <param name="projectIds"> Список уникальных идентификаторов проектов </param>
        /// <param name="userId"> Уникальный идентификатор пользователя, для которого выполняется запрос. Не обязательно. </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<IReadOnlyCollection<Guid>> GetWorkingBranchesIdsAsync(IEnumerable<Guid> projectIds, Guid userId = default, CancellationToken cancellationToken = default);

        /// <summary>
        ///     Получение идентификатора основной ветки проекта
        /// </summary>
        /// <param name="projectId"> Уникальный идентификатор проекта </param>
        /// <param name="userId"> Уникальный идентификатор пользователя, для которого выполняется запрос. Не обязательно. </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<Guid> GetWorkingBranchIdAsync(Guid projectId, Guid userId = default, CancellationToken cancellationToken = default);

        /// <summary>
        ///     Загрузка веток проекта по списку уникальных идентификаторов
        /// </summary>
        /// <param name="branchIds"> Список уникальных идентификаторов веток </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<IReadOnlyCollection<Branch>> GetBranchesAsync(IEnumerable<Guid> branchIds, CancellationToken cancellationToken);

        /// <summary>
        ///     Загрузка информации по веткам проекта и настройкам проекта по уникальным идентификаторам
        /// </summary>
        /// <param name="branchesIds"> Список уникальных идентификаторов ветки </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<IReadOnlyCollection<BranchWithProjectInfo>> GetBranchesWithProjectInfoAsync(IEnumerable<Guid> branchesIds, CancellationToken cancellationToken);

        /// <summary>
        ///     Загрузка информации по веткам проекта и его настройкам источников проекта
        /// </summary>
        /// <param name="projectId"> Уникальный идентификатор проекта </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<IReadOnlyCollection<BranchWithSourcesSettings>> GetBranchesWithSourcesSettingsAsync(Guid projectId, CancellationToken cancellationToken);

        /// <summary>
        ///     Получение списка идентификаторов веток проекта
        /// </summary>
        /// <param name="projectId"> Уникальный идентификатор проекта </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<IReadOnlyCollection<Guid>> GetBranchesIdsAsync(Guid projectId, CancellationToken cancellationToken);

        /// <summary>
        ///     Получение количества веток в проекте
        /// </summary>
        /// <param name="projectId"> Уникальный идентификатор проекта </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<int> GetBranchesCountAsync(Guid projectId, CancellationToken cancellationToken);

        /// <summary>
        ///     Загрузка ветки проекта по уникальному идентификатору
        /// </summary>
        /// <param name="branchId"> Уникальный идентификатор ветки </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<Branch> GetBranchAsync(Guid branchId, CancellationToken cancellationToken);

        /// <summary>
        ///     Получает настройки источников и информацию о ветки проекта
        /// </summary>
        /// <param name="branchId"> Уникальный идентификатор ветки </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<BranchWithSourcesSettings> GetBranchWithSourcesSettingsAsync(Guid branchId, CancellationToken cancellationToken);

        /// <summary>
        ///     Получает настройки источников и информацию о ветки проекта по идентификатору настроек сканирования
        /// </summary>
        /// <param name="scanSettingsId"> Уникальный идентификатор настроек сканирования </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<BranchWithSourcesSettings> GetBranchByScanSettingsIdAsync(Guid scanSettingsId, CancellationToken cancellationToken);

        /// <summary>
        ///     Сохранение новой ветки проекта
        /// </summary>
        /// <param name="branch"> Ветка проекта </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task AddBranchAsync(Branch branch, CancellationToken cancellationToken);

        /// <summary>
        ///     Обновление ветки проекта
        /// </summary>
        /// <param name="branch"> Ветка проекта </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task UpdateBranchAsync(Branch branch, CancellationToken cancellationToken);

        /// <summary>
        ///     Удаление ветки проекта
        /// </summary>
        /// <param name="branchId"> Уникальный идентификатор ветки </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task DeleteBranchAsync(Guid branchId, CancellationToken cancellationToken);

        /// <summary>
        ///     Проверка, что ветка существует в проекте
        /// </summary>
        /// <param name="branchId"> Уникальный идентификатор ветки </param>
        /// <param name="projectId"> Уникальный идентификатор проекта </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<bool> IsBranchExistInProjectAsync(Guid branchId, Guid projectId, CancellationToken cancellationToken);

        /// <summary>
        ///     Проверяет, что имя ветки доступно для использования в проекте
        /// </summary>
        /// <param name="name"> Имя ветки </param>
        /// <param name="projectId"> Уникальный идентификатор проекта </param>
        /// <param name="cancellationToken"> Отменяющий токен </param>
        Task<bool> IsBranchNameAvailableAsync(string name, Guid projectId, CancellationToken cancellationToken);
    }
}

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using AI.Domain.IssueTracker;
using Messages.DataContracts;
using Messages.TrackerContracts;

namespace Repository.Common;

/// <summary>
/// Интерфейс для работы с настройками подключения к Issue Tracker
/// </summary>
public interface IConnectionSettingsRepository
{
    /// <summary>
    /// Загрузка типа трекера по ID интеграции
    /// </summary>
    /// <param name="connectionId">Уникальный индентификатор подключения</param>
    /// <param name="cancellationToken"> Отменяющий токен </param>
    Task<TrackerType?> GetTrackerAsync(Guid connectionId, CancellationToken cancellationToken);

    /// <summary>
    /// Получение количества интеграций
    /// </summary>
    /// <param name="cancellationToken"> Отменяющий токен </param>
    Task<int> GetConnectionSettingsCountAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Получение настроек подключения к Issue Tracker
    /// </summary>
    /// <param name="cancellationToken"> Отменяющий токен </param>
    Task<IReadOnlyCollection<ConnectionSettings>> GetConnectionSettingsAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Получение настроек подключения к Issue Tracker по уникальному идентификатору
    /// </summary>
    /// <param name="connectionId">Уникальный идентификатор подключения</param>
    /// <param name="cancellationToken"> Отменяющий токен </param>
    Task<ConnectionSettings> GetConnectionSettingsAsync(Guid connectionId, CancellationToken cancellationToken);

    /// <summary>
    /// Обновление настроек подключения к Issue Tracker. Если запись отсутствует - добавляет новый.
    /// </summary>
    /// <returns>True - существующая запись обновилась, false - добавлена новая запись</returns>
    /// <param name="settings">Настройки для обновления</param>
    /// <param name="cancellationToken"> Отменяющий токен </param>
    Task<bool> SetConnectionSettingsAsync(ConnectionSettings settings, CancellationToken cancellationToken);

    /// <summary>
    /// Удаление настроек подключения к Issue Tracker
    /// </summary>
    /// <param name="connectionId">Уникальный идентификатор подключения</param>
    /// <param name="cancellationToken"> Отменяющий токен </param>
    Task DeleteConnectionSettingsAsync(Guid connectionId, CancellationToken cancellationToken);
}

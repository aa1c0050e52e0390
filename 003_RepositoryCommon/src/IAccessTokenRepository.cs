using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AI.Domain.AccessToken;

namespace Repository.Common;

/// <summary>
/// Интерфейс для работы с API токенами
/// </summary>
public interface IAccessTokenRepository
{
    /// <summary>
    /// Поиск API токена по идентификатору
    /// </summary>
    /// <param name="id"> Идентификатор API токена </param>
    /// <param name="includeRevoked"> Включить ли в выборку отозванные (удаленные) токены</param>
    /// <param name="cancellationToken"> Отменяющий токен </param>
    Task<AccessToken> GetAsync(Guid id, bool includeRevoked = false, CancellationToken cancellationToken = default);

    /// <summary>
    /// Поиск API токена по его имени
    /// </summary>
    /// <param name="name"> Имя API токена </param>
    /// <param name="cancellationToken"> Отменяющий токен </param>
    Task<AccessToken> GetAsync(string name, CancellationToken cancellationToken = default);

    /// <summary>
    /// Поиск API токена по ключу
    /// </summary>
    /// <param name="key"> Ключ доступа к API </param>
    /// <param name="includeRevoked"> Включить ли в выборку отозванные (удаленные) токены</param>
    /// <param name="cancellationToken"> Отменяющий токен </param>
    Task<AccessToken> GetByKeyAsync(string key, bool includeRevoked = false, CancellationToken cancellationToken = default);

    /// <summary>
    /// Добавление нового API токена
    /// </summary>
    /// <param name="entity"> API токен </param>
    /// <param name="cancellationToken"> Отменяющий токен </param>
    Task<Guid> InsertAsync(AccessToken entity, CancellationToken cancellationToken = default);

    /// <summary>
    /// Отзыв API токена (мягкое удаление без удаления из базы данных)
    /// </summary>
    /// <param name="id"> Идентификатор API токена </param>
    /// <param name="cancellationToken"> Отменяющий токен </param>
    Task RevokeAsync(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    /// Полная выборка API токенов
    /// </summary>
    /// <param name="cancellationToken"> Отменяющий токен </param>
    Task<IReadOnlyCollection<AccessToken>> GetAllAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Поиск просроченных API токенов, у которых больше чем указанное кол-во дней провисел отзыва
    /// </summary>
    /// <param name="countDaysAfterRevoke"> кол-во, прошедших дней после отзыва токена до момента его окончательного удаления </param>
    /// <param name="cancellationToken"> Отменяющий токен </param>
    Task<IReadOnlyCollection<AccessToken>> GetExpiredAsync(int countDaysAfterRevoke, CancellationToken cancellationToken = default);
}

/*
 * Declares async storage for external auth provider records of type AuthProviderBase; insert
 * yields a long key, while lookup and deletion go by a Guid settings id instead.
 */
using AI.Domain.ExternalAuth;

namespace Repository.Common;

public interface IAuthProviderRepository
{
    Task<long> InsertAsync(
        AuthProviderBase entity,
        CancellationToken cancellationToken);

    Task UpdateAsync(
        AuthProviderBase entity,
        CancellationToken cancellationToken);
    
    Task<IReadOnlyCollection<AuthProviderBase>> GetAllAsync(
        CancellationToken cancellationToken);
    
    Task<AuthProviderBase> GetBySettingsIdAsync(
        Guid settingsId,
        CancellationToken cancellationToken);
    
    Task DeleteBySettingsIdAsync(
        Guid settingsId,
        CancellationToken cancellationToken);
}

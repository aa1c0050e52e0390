/*
 * Declares async insert, update and per-provider listing of UserMapping records; the provider key
 * here is a long, unlike the Guid provider id in IUserRepository.
 */
using AI.Domain.ExternalAuth;

namespace Repository.Common;

public interface IUserMappingsRepository
{
    Task<long> InsertAsync(
        UserMapping entity,
        CancellationToken cancellationToken);

    Task UpdateAsync(
        UserMapping entity,
        CancellationToken cancellationToken);
    
    Task<IReadOnlyCollection<UserMapping>> GetByProviderIdAsync(
        long providerId,
        CancellationToken cancellationToken);
}

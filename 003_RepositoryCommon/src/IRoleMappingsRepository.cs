using AI.Domain.ExternalAuth;

namespace Repository.Common;

/// <summary>
/// Declares async insert of RoleMapping records, plus read and delete of all mappings sharing a
/// long provider id; no per-mapping update or delete is declared.
/// </summary>
public interface IRoleMappingsRepository
{
    Task<long> InsertAsync(
        RoleMapping entity,
        CancellationToken cancellationToken);

    Task<IReadOnlyCollection<RoleMapping>> GetByProviderIdAsync(
        long providerId,
        CancellationToken cancellationToken);
    
    Task DeleteByProviderIdAsync(
        long providerId,
        CancellationToken cancellationToken);
}

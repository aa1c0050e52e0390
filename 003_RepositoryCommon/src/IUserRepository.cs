/*
 * Declares async storage and queries for User records keyed by Guid, covering lookups by several
 * keys, filtered listings, counting, and changes to a user's active state or existence; the bulk
 * inactivation calls return collections of user Guids.
 */
using AI.Domain.ExternalAuth.Enums;
using AI.Domain.User;

namespace Repository.Common;

public interface IUserRepository
{
    Task<User> GetAsync(
        Guid id,
        CancellationToken cancellationToken);

    Task<Guid> InsertAsync(
        User entity,
        CancellationToken cancellationToken);

    Task UpdateAsync(
        User entity,
        CancellationToken cancellationToken);

    Task<IReadOnlyCollection<User>> SearchAsync(
        string searchValue,
        CancellationToken cancellationToken);
    
    Task<IReadOnlyCollection<User>> GetAllByProviderIdAsync(
        Guid providerId,
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Both parameters are optional, unlike every other method in this interface; the scheme is
    /// nullable and defaults to null.
    /// </summary>
    Task<IReadOnlyCollection<User>> GetAllExternalAsync(
        AuthProviderScheme? scheme = default,
        CancellationToken cancellationToken = default);
    
    Task<IReadOnlyCollection<User>> GetAllByUserIdsAsync(
        IReadOnlyCollection<Guid> userIds,
        CancellationToken cancellationToken);

    Task<User> GetByLoginAsync(
        string login,
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Answers with a bool from a search string instead of returning users as SearchAsync does.
    /// </summary>
    Task<bool> IsUserExistsAsync(
        string searchValue,
        CancellationToken cancellationToken);

    Task<User> GetByEmailAsync(
        string email,
        CancellationToken cancellationToken);
    
    Task<User> GetRootAsync(
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Takes a cut-off DateTime and returns a collection of user Guids rather than a count.
    /// </summary>
    Task<IReadOnlyCollection<Guid>> InactivateUsersByLoginDateAsync(
        DateTime endDate,
        CancellationToken cancellationToken);
    
    Task<IReadOnlyCollection<Guid>> InactivateUsersByProviderIdAsync(
        Guid providerId,
        CancellationToken cancellationToken);
    
    /// <summary>
    /// Returns a bool, whereas UpdateAsync returns a plain Task with no result.
    /// </summary>
    Task<bool> ChangeUserActiveFlagAsync(
        Guid id,
        bool isActive,
        CancellationToken cancellationToken);
    
    Task DeleteAsync(
        Guid id,
        CancellationToken cancellationToken);
    
    Task<IReadOnlyCollection<User>> GetAllAsync(
        CancellationToken cancellationToken);
        
    Task<int> GetCountAsync(
        CancellationToken cancellationToken);
}

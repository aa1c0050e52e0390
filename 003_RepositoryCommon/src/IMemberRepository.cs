/*
 * Declares async access to UserInfo records keyed by user Guid; the writes return a
 * UserModifyInfo, holding global and project member entries grouped by MemberAction, rather than
 * an id.
 */
using AI.Domain.User;

namespace Repository.Common;

public interface IMemberRepository
{
    Task<UserInfo> GetAsync(
        Guid userId,
        CancellationToken cancellationToken);

    Task<IReadOnlyCollection<UserInfo>> GetAllAsync(
        CancellationToken cancellationToken);
    
    Task<UserModifyInfo> UpsertAsync(
        UserInfo userInfo,
        CancellationToken cancellationToken);
    
    Task<UserModifyInfo> DeleteAsync(
        Guid userId,
        CancellationToken cancellationToken);
    
    Task<IReadOnlyCollection<Guid>> CheckDefinedUsersAsync(
        IReadOnlyCollection<Guid> userIds,
        CancellationToken cancellationToken);
}

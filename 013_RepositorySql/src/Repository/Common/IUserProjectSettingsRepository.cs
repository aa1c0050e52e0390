using AI.Enterprise.Contracts;

namespace Repository.Common
{
    /// <summary>
    /// The per-project settings (such as a pinned project) of a user or of an access token.
    /// </summary>
    public interface IUserProjectSettingsRepository
    {
        Task<UserProjectSettingsEntity> GetUserProjectSettingsAsync(Guid id, Guid projectId, CancellationToken cancellationToken);

        Task<UserProjectSettingsEntity> GetAccessTokenProjectSettingsAsync(Guid id, Guid projectId, CancellationToken cancellationToken);

        Task<IReadOnlyCollection<UserProjectSettingsEntity>> GetUserProjectsSettingsAsync(Guid id, IReadOnlyCollection<Guid> projectIds, CancellationToken cancellationToken);

        Task<IReadOnlyCollection<UserProjectSettingsEntity>> GetAccessTokenProjectsSettingsAsync(Guid id, IReadOnlyCollection<Guid> projectIds, CancellationToken cancellationToken);

        Task UpsertAsync(UserProjectSettingsEntity entity, CancellationToken cancellationToken);
    }
}

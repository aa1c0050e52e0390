namespace Repository.Common.Common;

/// <summary>
/// The reason a RepositoryException was thrown.
/// </summary>
public enum RepositoryErrorCode
{
    UserDuplicateError,
    NotFound,
}

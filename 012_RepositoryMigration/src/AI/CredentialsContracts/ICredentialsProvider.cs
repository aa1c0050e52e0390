namespace AI.CredentialsContracts;

/// <summary>
/// Source of the credentials that protect the stored data; VersionContainer is handed one.
/// </summary>
public interface ICredentialsProvider
{
}

namespace Repository.Common;

/// <summary>
/// The scan-result store that IGlobalRepositoryAsync exposes: the members of
/// IScanResultRepositoryAsync, over every project's scan results.
/// </summary>
public interface IScanResultRepository : IScanResultRepositoryAsync
{
}

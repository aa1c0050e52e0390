/*
 * Whether a .NET target is a solution, a project, or neither.
 */
namespace AI.Domain.ScanSettings.Enums
{
    public enum DotNetProjectType
    {
        None = 0,
        Solution,
        Project,
    }
}

/*
 * Settable .NET project settings: project type, solution file and website folder strings, declared
 * independently of IBaseScanSettings.
 */
using AI.Domain.ScanSettings.Enums;

namespace Messages.DataContracts.ScanSettings.Abstract
{
    public interface IDotNetSettings
    {
        DotNetProjectType ProjectType { get; set; }

        string SolutionFile { get; set; }

        string WebSiteFolder { get; set; }
    }
}

/*
 * Holds the .NET project type and the solution file and web site folder paths; it does not inherit
 * IBaseScanSettings.
 */
using AI.Domain.ScanSettings.Enums;

namespace Messages.DataContracts.ScanSettings.Abstract
{
    public interface IDotNetSettings
    {
        public DotNetProjectType ProjectType { get; set; }

        public string SolutionFile { get; set; }

        public string WebSiteFolder { get; set; }
    }
}

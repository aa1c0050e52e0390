/*
 * Declares the server jobs the agent runs. Every method except UpdateProjectSettingsAsync returns
 * the exit code of its run, which ExitCodes.GetDescription and GetLogLevel can then describe.
 */
using System;
using System.Threading.Tasks;
using AI.Common.PathUtils;
using AI.Domain.SettingsFile;

namespace AI.ScanAgent.Common.Interfaces
{
    /// <summary>
    /// The server jobs of the agent; each returns the run's exit code.
    /// </summary>
    public interface IFlowProcessor
    {
        /// <summary>
        /// All three flags are optional and default to false.
        /// </summary>
        Task<int> RunByProjectNameAsync(string projectName, bool createProjectIfNotExist = false, bool usedAiprojSettingsFile = false, bool scanOff = false);

        /// <summary>
        /// Returns no exit code, so a failure reaches the caller only as an exception, which
        /// GetErrorExitCode can map.
        /// </summary>
        Task UpdateProjectSettingsAsync(AiprojSettingsFile settings);

        Task<int> UpdatePolicyAsync(string projectName, SystemPath policyFilePath);

        Task<int> GetScanInfoAsync(Guid projectId, Guid scanResultId);

        Task<int> RunListScansAsync(string projectName);

        Task<int> RunExportProjectSettingsAsync(string projectName, SystemPath fileName);

        Task<int> RunByScanResultAsync(Guid projectId, Guid scanResultId, SystemPath scanTarget, bool incremental);
    }
}

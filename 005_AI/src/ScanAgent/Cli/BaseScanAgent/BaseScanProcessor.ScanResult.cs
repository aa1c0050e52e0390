/*
 * Builds reports for an existing scan result rather than starting a new scan. It creates and
 * initialises a flow processor with the target, policy path and report options, then runs that
 * processor against the given project and scan result ids.
 */
using AI.Common.PathUtils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AI.ScanAgent.Cli.BaseScanAgent;

public abstract partial class BaseScanProcessor
{
    /// <summary>
    /// Builds the reports of an existing scan of the project, without starting a scan.
    /// </summary>
    public async Task<int> RunByExistsScanResultAsync(
        SystemPath scanTarget,
        SystemPath politicsPath,
        Guid projectId,
        Guid scanResultId,
        SystemPath reportsFolder,
        IReadOnlyCollection<string> reports,
        bool saveReportsOnServer,
        IReadOnlyDictionary<string, string> reportAdditionalData)
    {
        // Task.Run starts the creation and initialisation on the thread pool, away from the
        // caller's context.
        var flowProcessor = await Task.Run(
            () => CreateAndInitFlowProcessorAsync(
                scanTarget,
                default,
                politicsPath,
                reportsFolder,
                reports,
                false,
                saveReportsOnServer,
                reportAdditionalData));

        // The scan result id selects which finished scan the reports are built from.
        return await flowProcessor.RunByScanResultAsync(projectId, scanResultId, scanTarget, false);
    }
}

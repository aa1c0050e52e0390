/*
 * Decides by stage and sub-stage whether a scan progress report has a value to use. CVEDB,
 * InProgress, Queued and CleaningUp always count. Preparing counts except in the "Project
 * Preparation" sub-stage, and Started counts except while dependencies download under either
 * spelling.
 */
using System.Runtime.CompilerServices;
using AI.Domain.Scan;

namespace Messages.DataContracts.Common.Extensions;

public static class ScanProgressExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool HaveValue(this ScanProgress scanProgress)
    {
        // Starts false, so any stage without a case, such as Finished, reports no value.
        var haveValue = false;

        switch (scanProgress.Stage)
        {
            case AI.Domain.Scan.Enums.Stage.Preparing:
                if (scanProgress.SubStage != "Project Preparation")
                    haveValue = true;
                break;
            case AI.Domain.Scan.Enums.Stage.CVEDB:
            case AI.Domain.Scan.Enums.Stage.InProgress:
                haveValue = true;
                break;
            case AI.Domain.Scan.Enums.Stage.Started:
                if (scanProgress.SubStage is not ("DownloadingDependencies"
                    or "DependenciesDownloading"))
                    haveValue = true;
                break;

            case AI.Domain.Scan.Enums.Stage.Queued:
            case AI.Domain.Scan.Enums.Stage.CleaningUp:
                haveValue = true;
                break;
        }

        return haveValue;
    }
}

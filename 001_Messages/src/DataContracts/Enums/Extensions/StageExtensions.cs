/*
 * Classifies scan stages. Finished means Finished, Error or Aborted, and failed means None, Error
 * or Aborted, so Error and Aborted count as both. Processing covers seven listed active stages.
 * The two arrays hold the same finished and failed sets for callers that need collections.
 */
using System.Runtime.CompilerServices;
using AI.Domain.Scan.Enums;

namespace Messages.DataContracts.Enums.Extensions;

public static class StageExtensions
{
    public static readonly Stage[] FinishedStages = { Stage.Finished, Stage.Aborted, Stage.Error };
    public static readonly Stage[] FailedStages = { Stage.None, Stage.Error, Stage.Aborted };

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsFinished(this Stage stage)
    {
        return stage is Stage.Finished or Stage.Error or Stage.Aborted;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsFailed(this Stage stage)
    {
        return stage is Stage.None or Stage.Error or Stage.Aborted;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsProcessing(this Stage stage)
    {
        return stage is Stage.Queued or Stage.Preparing or Stage.CVEDB or Stage.InProgress or Stage.Started or
            Stage.CleaningUp or Stage.Initializing;
    }
}

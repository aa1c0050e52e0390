/*
 * Extension methods that put a Stage into the finished group or the processing group with a
 * switch; the two groups share no value, so both can't be true for the same stage.
 */
using System.Runtime.CompilerServices;
using AI.Domain.Scan.Enums;

namespace Messages.DataContracts.Enums
{
    public static class StageExtensions
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsFinished(this Stage stage)
        {
            switch (stage)
            {
                case Stage.Done:
                case Stage.Aborted:
                case Stage.Failed:
                    return true;
            }

            // Any stage not listed above, including an undefined enum number, returns false.
            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsProcessing(this Stage stage)
        {
            switch (stage)
            {
                case Stage.Enqueued:
                case Stage.VFSSetup:
                case Stage.Initialize:
                case Stage.Precheck:
                case Stage.Scan:
                case Stage.Finalize:
                    return true;
            }

            return false;
        }
    }
}

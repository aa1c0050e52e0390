/*
 * Turns a current/total pair into a rounded percentage held within 1 to 99, and reports progress
 * only when it rises.
 */
using System;
using System.Threading;

namespace Utilities.Common;

public static class PercentageCalculator
{
    public static int Calculate(long total, long current)
    {
        // A zero total yields 0, which then becomes 1. For total 3 and current 2, 66.67 rounds to
        // 67.
        var value = total != 0 ? (int)Math.Round(((decimal)current / total) * 100, 0) : 0;

        if (value >= 100)
            return 99;

        return value <= 0 ? 1 : value;
    }

    public static void CalculateAndNotifyIfNew(ref long currentProgress, long total, long current, Action<int>? progressAction)
    {
        // A negative stored value marks the first call, which reports 0 and then 1 before any
        // computed value.
        if (currentProgress < 0)
        {
            progressAction?.Invoke(0);
            progressAction?.Invoke(1);

            currentProgress = 1;
        }

        var actualPercent = Calculate(total, current);
        if (currentProgress < actualPercent)
        {
            Interlocked.Exchange(ref currentProgress, actualPercent);

            progressAction?.Invoke((int)currentProgress);
        }
    }
}

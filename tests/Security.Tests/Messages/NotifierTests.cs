/*
 * Checks the state and progress notifiers, which pass queued values to a handler but drop any
 * value not above the last one passed. The synchronous notifiers call the handler as values
 * arrive. The async ones run handlers in order, and awaiting their CompletionTask waits until the
 * queued values are handled.
 */
using Messages.Common;
using StateNotifierFactory = Messages.Common.Notifier.StateNotifierFactory<int>;
using Messages.Common.ProgressNotifier;

namespace Security.Tests.Messages;

public class NotifierTests
{
    [Fact]
    public void StateNotifier_PassesOnlyStatesAboveTheLastOne()
    {
        var seen = new List<int>();
        using var notifier = StateNotifierFactory.Create(seen.Add);

        // 1 passes and 3 passes. 2 is below 3 and dropped, the second 3 is not above 3 and
        // dropped, and 5 passes.
        foreach (var state in new[] { 1, 3, 2, 3, 5 })
            notifier.Enqueue(state);

        Assert.Equal(new[] { 1, 3, 5 }, seen);
    }

    [Fact]
    public async Task AsyncStateNotifier_RunsTheHandlersInOrder_AndDropsStaleStates()
    {
        var seen = new List<int>();
        using var notifier = StateNotifierFactory.Create(async state =>
        {
            await Task.Delay(5);
            seen.Add(state);
        });

        // Each handler waits 5 ms, yet 1 is still dropped because it is below the 2 queued before
        // it.
        notifier.Enqueue(2);
        notifier.Enqueue(1);
        notifier.Enqueue(4);
        await notifier.CompletionTask;

        Assert.Equal(new[] { 2, 4 }, seen);
    }

    [Fact]
    public async Task ProgressNotifiers_DropAStaleValueOfTheSameStage_ButPassEveryStageChange()
    {
        var sync = new List<Progress>();
        var bounded = new List<Progress>();
        using var notifier = ProgressNotifierFactory.Create(sync.Add);
        using var asyncNotifier = ProgressNotifierFactory.Create(p =>
        {
            bounded.Add(p);
            return Task.CompletedTask;
        }, queueLimit: 2);

        // Within the Scan stage, 5 is below 10 and dropped. Report's 0 passes although it is
        // lower, since a change of stage starts the comparison over. The bounded queue with a
        // limit of 2 gives the same result.
        var updates = new[] { new Progress("Scan", 10), new Progress("Scan", 5), new Progress("Scan", 40), new Progress("Report", 0) };
        foreach (var progress in updates)
        {
            notifier.Enqueue(progress);
            await asyncNotifier.EnqueueAsync(progress);
        }

        var expected = new[] { (byte)10, (byte)40, (byte)0 };
        Assert.Equal(expected, sync.Select(p => p.Value));
        Assert.Equal(expected, bounded.Select(p => p.Value));
        Assert.Equal("Report", sync.Last().Stage);
    }

    [Fact]
    public async Task AsyncStateNotifier_WithoutAHandler_CompletesAtOnce()
    {
        // For both factories, a null handler gives a notifier whose CompletionTask finishes at
        // once.
        using var notifier = StateNotifierFactory.Create((Func<int, Task>)null);
        using var commonNotifier = global::Messages.Common.StateNotifierFactory<int>.Create((Func<int, Task>)null);

        await notifier.CompletionTask;
        await commonNotifier.CompletionTask;
    }
}

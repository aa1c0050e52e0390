using Messages.Common.Notifier;

namespace Messages.Common
{
    /// <summary>
    /// A notifier of scan progress; ProgressNotifierFactory makes the sync and the async kind.
    /// </summary>
    public interface IProgressNotifier : IStateNotifier<Progress>
    {
    }
}

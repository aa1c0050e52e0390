using System.Threading.Tasks;

namespace Messages.Common
{
    /// <summary>
    /// ExecuteAsync runs the work and Cancel asks it to stop.
    /// </summary>
    public interface ICancellableCommand
    {
        Task ExecuteAsync();

        void Cancel();

        // Catching command thread possible unhandled exceptions
        bool IsAlive { get; }
    }
}

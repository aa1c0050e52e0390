/*
 * Checks asynchronously, with optional cancellation, whether the running version is current.
 */
using System.Threading;
using System.Threading.Tasks;

namespace AI.ScanAgent.Cli.Services;

internal interface IVersionCheckService
{
    Task<bool> CurrentVersionIsActualAsync(CancellationToken cancellationToken = default);
}

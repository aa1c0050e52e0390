/*
 * Sets the log level for the current run, or stores it permanently.
 */
using System.Threading.Tasks;
using AI.Domain.Exceptions;
using NLog;

namespace AI.ScanAgent.Cli.Providers.Interfaces;

public interface ILogLevelSetter
{
    void SetLogLevel(string logLevel);
    Task SetLogLevelPermanentlyAsync(string logLevelInput);
}

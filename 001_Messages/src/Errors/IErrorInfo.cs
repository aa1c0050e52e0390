/*
 * Read-only error report around a payload derived from ErrorBase; the out modifier lets a report
 * of a derived error serve as one of ErrorBase.
 */
using Messages.DataContracts;
using Messages.DataContracts.ScanError;

namespace Messages.Errors
{
    public interface IErrorInfo<out T> where T : ErrorBase
    {
        string ErrorType { get; }
        T Error { get; }
        string Message { get; }
        bool IsCritical { get; }
        string PhysicalPath { get; }
        ErrorLevel Level { get; }
    }
}

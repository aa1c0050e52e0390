/*
 * Read-only error info contract shaped like IScanErrorDto, with a covariant T constrained to
 * ErrorBase instead of ErrorDetailsDto.
 */
using Messages.DataContracts.Errors.Abstract;
using Messages.DataContracts.ScanError;

namespace Messages.DataContracts.ErrorInfo
{
    public interface IErrorInfo<out T>
        where T : ErrorBase
    {
        string ErrorType { get; }

        T Error { get; }

        string Message { get; }
        bool IsCritical { get; }

        string PhysicalPath { get; }

        ErrorLevel Level { get; }
    }
}

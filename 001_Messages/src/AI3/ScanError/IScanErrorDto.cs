/*
 * Read-only scan error view; the covariant T lets IScanErrorDto<Derived> pass as
 * IScanErrorDto<ErrorDetailsDto>.
 */
using Messages.DataContracts.ScanError;

namespace Messages.AI3.ScanError
{
    public interface IScanErrorDto<out T>
        where T : ErrorDetailsDto
    {
        string ErrorType { get; }

        T Error { get; }

        string Message { get; }
        bool IsCritical { get; }

        string PhysicalPath { get; }

        ErrorLevel Level { get; }
    }
}

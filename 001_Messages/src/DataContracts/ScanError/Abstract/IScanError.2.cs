/*
 * Read-only contract for one scan error: ids, hash bytes, file, stage, work type, level and a
 * typed ErrorBase payload. Covariant T lets a more specific error type be used as
 * IScanError<ErrorBase>.
 */
using System;
using Messages.DataContracts.Errors.Abstract;
using AI.Domain.Scan.Enums;

namespace Messages.DataContracts.ScanError.Abstract
{
    public interface IScanError<out T> where T : ErrorBase
    {
        Guid Id { get; }

        byte[] Hash { get; }

        Guid ScanResultId { get; }

        string PrimaryFile { get; }

        bool IsCritical { get; }

        Stage ScanStage { get; }

        Enums.WorkType WorkType { get; }

        string Message { get; }

        string ErrorType { get; }

        T Error { get; }

        ErrorLevel Level { get; }
    }
}

/*
 * Read-only view of one scan error: ids, hash, file, stage, level, message and a typed payload.
 */
using System;
using Messages.DataContracts.Enums;
using Messages.DataContracts.Errors.Abstract;
using AI.Domain.Scan.Enums;

namespace Messages.DataContracts.ScanError.Abstract
{
    /// <summary>
    /// T is covariant, so an IScanError of a class derived from ErrorBase can stand in for
    /// IScanError&lt;ErrorBase&gt;.
    /// </summary>
    public interface IScanError<out T> where T : ErrorBase
    {
        public Guid Id { get; }

        public byte[] Hash { get; }

        public Guid ScanResultId { get; }

        public string PrimaryFile { get; }

        public bool IsCritical { get; }

        public Stage ScanStage { get; }

        public WorkType WorkType { get; }

        public string Message { get; }

        public string ErrorType { get; }

        public T Error { get; }

        public ErrorLevel Level { get; }
    }
}

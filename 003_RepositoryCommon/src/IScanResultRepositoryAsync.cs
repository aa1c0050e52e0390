/*
 * Declares the asynchronous storage contract for scan results, each keyed by a scan result Guid:
 * issues, the VFS snapshot, the scan result record with its progress, and scan errors. Issue and
 * VFS data come in two forms, either returned as objects or written into a stream the caller
 * passes in. Lookups by issue id lead back to the owning scan result id. Every member takes a
 * cancellation token, and only the scan error members have no default for it.
 */
#region

using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using AI.Domain.Scan;
using Messages.DataContracts.Issue;
using Messages.DataContracts.ScanError.Abstract;
using Messages.DataContracts.VFS.Infrastructure;
using Messages.DataContracts;

#endregion

namespace Repository.Common;
public interface IScanResultRepositoryAsync
{
    #region Get issues

    /// <summary>
    /// Returns IssueBaseInfo records, while GetIssuesAsync returns IssueBase objects for the same
    /// scan result.
    /// </summary>
    Task<IReadOnlyCollection<IssueBaseInfo>> GetIssuesWithBaseInfoAsync(
        Guid scanResultId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Writes the issues into the given stream instead of returning them, so the caller supplies
    /// that stream.
    /// </summary>
    Task ReadIssuesAsync(Guid scanResultId, Stream stream, CancellationToken cancellationToken = default);

    Task<IReadOnlyCollection<IssueBase>> GetIssuesAsync(Guid scanResultId,
        CancellationToken cancellationToken = default);

    #endregion

    #region Get VFS

    Task ReadScanResultVfsAsync(Guid scanResultId, Stream stream, CancellationToken cancellationToken = default);

    Task<Vfs> GetVfsAsync(Guid scanResultId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Handles many scan result ids in one call and returns the VFS snapshots keyed by scan result
    /// id.
    /// </summary>
    Task<IReadOnlyDictionary<Guid, Vfs>> GetVfsDictionaryAsync(
        IReadOnlyCollection<Guid> scanResultIds,
        CancellationToken cancellationToken = default);

    Task<bool> VfsExistsAsync(Guid scanResultId, CancellationToken cancellationToken = default);

    Task<string> GetVfsPhysicalPathByNodePathAsync(Guid scanResultId, string nodePath, CancellationToken cancellationToken = default);

    #endregion

    #region ScanResult

    Task AddScanResultAsync(ScanResult scanResult, CancellationToken cancellationToken = default);

    /// <summary>
    /// deleteGroup defaults to false, so a call that leaves it out passes false.
    /// </summary>
    Task DeleteScanResultAsync(Guid scanResultId, bool deleteGroup = false, CancellationToken cancellationToken = default);

    Task UpdateScanResultAsync(ScanResult scanResult, CancellationToken cancellationToken = default);

    Task UpdateScanResultsAsync(IReadOnlyCollection<ScanResult> scanResults,
        CancellationToken cancellationToken = default);

    Task<ScanResult> GetScanResultAsync(Guid scanResultId, CancellationToken cancellationToken = default);

    Task<IReadOnlyCollection<Guid>> GetScanResultsIdsAsync(IReadOnlyCollection<Guid> issuesIds,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The result is a nullable Guid, so callers must handle a null value.
    /// </summary>
    Task<Guid?> GetScanResultIdAsync(Guid issueId, CancellationToken cancellationToken = default);

    Task UpdateScanResultProgressAsync(Guid scanResultId, ScanProgress progress,
        CancellationToken cancellationToken = default);

    #endregion

    Task<IReadOnlyCollection<ScanError>> GetScanErrorsAsync(Guid scanResultId, CancellationToken cancellationToken);
    /// <summary>
    /// Receives the error collection for one scan result in a single call.
    /// </summary>
    Task UpdateScanErrorsAsync(Guid scanResultId , IReadOnlyCollection<ScanError> errors, CancellationToken cancellationToken);
    Task<bool> HasScanErrorsAsync(Guid scanResultId, CancellationToken cancellationToken);
}

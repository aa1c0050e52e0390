/*
 * Serves scan-result reads and writes for any scan result instead of one bound project: the
 * constructor builds four helpers over one logger and context factory, and the methods forward to
 * them by scan result id or issue id. GetVfsAsync converts the stored VFS type into the
 * Infrastructure Vfs that the using alias names, and GetVfsDictionaryAsync builds on it one id at
 * a time. Single-result updates reuse the batch update path through
 * SingleElementCollection.Create.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Messages.DataContracts.VFS;
using Microsoft.Extensions.Logging;
using Repository.Common;
using Vfs = Messages.DataContracts.VFS.Infrastructure.Vfs;

namespace Repository.Sql
{
	public class SqlScanResultRepositoryAsync : IScanResultRepositoryAsync
	{
		private readonly ScanResultRepositoryImpl _scanResultImpl;
		private readonly IssueRepositoryImpl _issueImpl;
		private readonly VfsRepositoryImpl _vfsImpl;
		private readonly OtherRepositoryImpl _otherImpl;

		/// <summary>
		/// The cast to ILogger is needed to pick the other constructor; without it the call would
		/// resolve to this same constructor, which C# rejects as a constructor calling itself.
		/// </summary>
		public SqlScanResultRepositoryAsync(ILogger<SqlScanResultRepositoryAsync> logger,
			DbContextFactory contextFactory) : this((ILogger)logger, contextFactory) {}

		/// <summary>
		/// All four helpers are built from the same logger and factory, so they log to one place
		/// and open contexts from one factory.
		/// </summary>
		public SqlScanResultRepositoryAsync(ILogger logger,
			DbContextFactory contextFactory)
		{
			_scanResultImpl = new ScanResultRepositoryImpl(logger, contextFactory);
			_issueImpl = new IssueRepositoryImpl(logger, contextFactory);
			_vfsImpl = new VfsRepositoryImpl(logger, contextFactory);
			_otherImpl = new OtherRepositoryImpl(logger, contextFactory);
		}
		
		public Task ReadIssuesAsync(Guid scanResultId, Stream stream,
			CancellationToken cancellationToken = default)
		{
			return _scanResultImpl.ReadIssuesAsync(scanResultId, stream, cancellationToken);
		}

		public Task ReadScanResultVfsAsync(
			Guid scanResultId, Stream stream, CancellationToken cancellationToken = default)
		{
			return _vfsImpl.ReadScanResultVfsAsync(scanResultId, stream, cancellationToken);
		}

		public Task<IReadOnlyCollection<IssueBase>> GetIssuesAsync(
			Guid scanResultId, CancellationToken cancellationToken = default)
		{
			// Passes null as the issue-state filter, matching the unfiltered GetIssuesAsync of the
			// project repository.
			return _issueImpl.GetIssuesAsync(scanResultId, null, cancellationToken);
		}

		/// <summary>
		/// The store reads the Messages.DataContracts.VFS copy of the Vfs; the contract names the
		/// VFS.Infrastructure copy, which is built from the same id, root and nodes.
		/// </summary>
		public async Task<Vfs> GetVfsAsync(Guid scanResultId, CancellationToken cancellationToken = default)
		{
			// The stored type is read first; a missing Vfs yields null here rather than an
			// exception.
			var vfs = await _vfsImpl.GetVfsAsync(scanResultId, cancellationToken);
			// Each node is rebuilt field by field from its six values and kept under its original
			// key, so the result shares no node objects with the stored Vfs.
			return vfs == null ? null : new Vfs(vfs.Id, vfs.ScanResultId, vfs.RootNodePath, vfs.PhysicalNodes.ToDictionary(x => x.Key,
				x => new Messages.DataContracts.VFS.Infrastructure.Node(x.Value.PhysicalPath, x.Value.NodePath, x.Value.MaxIssueLevel,
					x.Value.ScanByCores, x.Value.ScanningByCores, x.Value.ScannedByCores)));
		}

		/// <summary>
		/// Scan results without a Vfs are left out of the dictionary.
		/// </summary>
		public async Task<IReadOnlyDictionary<Guid, Vfs>> GetVfsDictionaryAsync(
			IReadOnlyCollection<Guid> scanResultIds, CancellationToken cancellationToken = default)
		{
			// Ids are fetched one after another, one GetVfsAsync call per id; an empty input gives
			// an empty dictionary.
			var result = new Dictionary<Guid, Vfs>();
			foreach (var scanResultId in scanResultIds)
			{
				var vfs = await GetVfsAsync(scanResultId, cancellationToken);
				if (vfs != null)
				{
					// The indexer assignment tolerates duplicate ids: with ids A, B, A and only A
					// stored, A is fetched twice, written twice, and the result holds just A.
					result[scanResultId] = vfs;
				}
			}
			return result;
		}

		public Task<bool> VfsExistsAsync(Guid scanResultId, CancellationToken cancellationToken = default)
		{
			return _vfsImpl.VfsExistsAsync(scanResultId, cancellationToken);
		}

		public Task<string> GetVfsPhysicalPathByNodePathAsync(
			Guid scanResultId, string nodePath, CancellationToken cancellationToken = default)
		{
			return _vfsImpl.GetVfsPhysicalPathByNodePathAsync(scanResultId, nodePath, cancellationToken);
		}

		public Task AddScanResultAsync(
			ScanResult scanResult, CancellationToken cancellationToken = default)
		{
			// No scan settings are stored with the result; null is passed in their place.
			return _scanResultImpl.AddScanResultAsync(scanResult, null, cancellationToken);
		}

		public Task DeleteScanResultAsync(Guid scanResultId,
			bool deleteGroup = false, CancellationToken cancellationToken = default)
		{
			// With deleteGroup left at its default of false, only the single scan result is
			// deleted.
			return deleteGroup
				? _scanResultImpl.DeleteScanResultChainAsync(scanResultId, cancellationToken)
				: _scanResultImpl.DeleteScanResultAsync(scanResultId, cancellationToken);
		}

		public Task UpdateScanResultAsync(ScanResult scanResult,
			CancellationToken cancellationToken = default)
		{
			// The one result is passed through SingleElementCollection.Create so single and batch
			// updates share the helper's UpdateScanResultsAsync.
			return _scanResultImpl.UpdateScanResultsAsync(
				SingleElementCollection.Create(scanResult), cancellationToken);
		}

		public Task UpdateScanResultsAsync(IReadOnlyCollection<ScanResult> scanResults,
			CancellationToken cancellationToken = default)
		{
			return _scanResultImpl.UpdateScanResultsAsync(scanResults, cancellationToken);
		}

		public Task<ScanResult> GetScanResultAsync(Guid scanResultId,
			CancellationToken cancellationToken = default)
		{
			return _scanResultImpl.GetScanResultAsync(scanResultId, cancellationToken);
		}

		public Task<IReadOnlyCollection<Guid>> GetScanResultsIdsAsync(IReadOnlyCollection<Guid> issuesIds,
			CancellationToken cancellationToken = default)
		{
			return _issueImpl.GetScanResultsIdsAsync(issuesIds, cancellationToken);
		}

		public Task<Guid?> GetScanResultIdAsync(Guid issueId,
			CancellationToken cancellationToken = default)
		{
			// The nullable Guid comes straight from the issue helper, which looks it up by issue
			// id alone.
			return _issueImpl.GetScanResultIdAsync(issueId, cancellationToken);
		}

		public Task UpdateScanResultProgressAsync(Guid scanResultId,
			ScanProgress progress, CancellationToken cancellationToken = default)
		{
			return _scanResultImpl.UpdateScanResultProgressAsync(scanResultId, progress, cancellationToken);
		}

		public Task<IReadOnlyCollection<IssueBaseInfo>> GetIssuesWithBaseInfoAsync(
			Guid scanResultId, CancellationToken cancellationToken = default)
		{
			return _issueImpl.GetIssuesWithBaseInfoAsync(scanResultId, cancellationToken);
		}

		public Task<IReadOnlyCollection<ScanError>> GetScanErrorsAsync(Guid scanResultId, CancellationToken cancellationToken)
		{
			return _otherImpl.GetScanErrorsAsync(scanResultId, cancellationToken);
		}

		public Task UpdateScanErrorsAsync(Guid scanResultId, IReadOnlyCollection<ScanError> errors, CancellationToken cancellationToken)
		{
			return _otherImpl.UpdateScanErrorsAsync(scanResultId, errors, cancellationToken);
		}

		public Task<bool> HasScanErrorsAsync(Guid scanResultId, CancellationToken cancellationToken)
		{
			// Asks the helper directly instead of loading the errors through GetScanErrorsAsync
			// and counting them here.
			return _otherImpl.HasScanErrorsAsync(scanResultId, cancellationToken);
		}
	}
}

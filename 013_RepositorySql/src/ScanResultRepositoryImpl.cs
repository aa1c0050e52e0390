/*
 * Stores and reads scan results in SQL through LinqToDB, with each scan kept as a main row plus a
 * progress row and a statistic row keyed by the scan id. Reads join those rows and convert them to
 * contract objects, while multi-row writes run in one transaction that can also touch scan
 * settings. Every write of a scan row first resolves its chain id from the previous scan, so scans
 * linked through PreviousScanResultId share one chain. Deleting one scan moves its issues and
 * file-tree nodes to the scan that follows it and relinks the chain before the row is removed.
 */
using LinqToDB;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Repository.Sql.DbModel;
using Utilities.Common.Extensions;

namespace Repository.Sql
{
    /// <summary>
    /// Each public method opens its own context from the base class, either with CreateContext and
    /// await using or through UsingContextAsync, so no context or transaction is shared between
    /// calls.
    /// </summary>
    sealed class ScanResultRepositoryImpl : RepositoryImpl
    {
        /// <summary>
        /// Progress stages that count as finished; used in SQL through Contains, so the filter
        /// becomes a set test on Progress.Stage.
        /// </summary>
        static readonly Stage[] _finishedStages = new[]
        {
            Stage.ErrorStage,
            Stage.WarningStage,
            Stage.SuccessStage,
            Stage.ManualStage
        };

        /// <summary>
        /// Finished stages plus Suspended; any scan whose stage is outside these five counts as
        /// active in GetActiveScanResultsAsync.
        /// </summary>
        static readonly Stage[] _notActiveStages = _finishedStages.Append(Stage.Suspended).ToArray();
        
        public ScanResultRepositoryImpl(ILogger logger, DbContextFactory contextFactory)
            : base(logger, contextFactory)
        {
        }

        public Task<IReadOnlyCollection<ScanResult>> GetScanResultsByProjectAsync(
            Guid projectId,
            CancellationToken cancellationToken = default)
        {
            // The query runs first with ToListAsync, and Fetch and ToReadOnlyCollection then work
            // on the loaded list in memory.
            return UsingContextAsync(async context =>
                (await context.ScanResults
                    .ByProjectId(projectId)
                    .WithStatisticAndProgress()
                    .ToListAsync(cancellationToken))
                .Fetch()
                .ToReadOnlyCollection());
        }

        public Task<ScanResult> GetLastScanResultByProjectAsync(
            Guid projectId,
            CancellationToken cancellationToken = default)
        {
            // Newest scan of the project by ScanDate; the null-conditional call yields null when
            // the project has no scans.
            return UsingContextAsync(async context =>
                (await context.ScanResults
                    .ByProjectId(projectId)
                    .OrderByDescending(x => x.ScanDate)
                    .WithStatisticAndProgress()
                    .FirstOrDefaultAsync(cancellationToken))?.FromDbConverter());
        }
        public Task<ScanResult> GetLastFinishedScanResultByProjectAsync(
            Guid projectId,
            CancellationToken cancellationToken = default)
        {
            // Only scans whose progress stage is one of the four finished stages qualify, so a
            // running newer scan is skipped and an older finished one can be returned.
            return UsingContextAsync(async context =>
                (await context.ScanResults
                    .ByProjectId(projectId)
                    .WithStatisticAndProgress()
                    .Where(x => _finishedStages.Contains(x.Progress.Stage))
                    .OrderByDescending(x => x.ScanDate)
                    .FirstOrDefaultAsync(cancellationToken))?.FromDbConverter());
        }

        public Task<ScanResult> GetPreviousScanResultAsync(
            Guid projectId,
            Guid scanResultId,
            CancellationToken cancellationToken = default)
        {
            // Chooses by ScanDate alone, not by PreviousScanResultId, so the result is the newest
            // scan of the project other than scanResultId.
            return UsingContextAsync(async context =>
                (await context.ScanResults
                    .ByProjectId(projectId)
                    .Where(x => x.Id != scanResultId)
                    .OrderByDescending(x => x.ScanDate)
                    .WithStatisticAndProgress()
                    .FirstOrDefaultAsync(cancellationToken))?.FromDbConverter());
        }

        public Task<IReadOnlyCollection<ScanResult>> GetActiveScanResultsAsync(
            CancellationToken cancellationToken = default)
        {
            // The explicit type argument is needed because the lambda returns a List, and Task of
            // List does not convert to Task of IReadOnlyCollection.
            return UsingContextAsync<IReadOnlyCollection<ScanResult>>(async context =>
                (await context.ScanResults
                    .WithStatisticAndProgress()
                    .Where(x => !_notActiveStages.Contains(x.Progress.Stage))
                    .ToListAsync(cancellationToken))
                .Select(DbScanResultEntity.FromDbConverter)
                .ToList());
        }

        public Task<IReadOnlyCollection<(Guid Id, Guid ProjectId, string Name, ScanProgress Progress)>>
            GetScanResultProjectNamesAsync(
                IReadOnlyCollection<Guid> ids,
                CancellationToken cancellationToken = default)
        {
            // The SQL projection loads only id, project id, project name and the raw progress
            // entity; progress is converted in memory afterwards. Ids with no matching scan are
            // simply absent from the result.
            return UsingContextAsync<IReadOnlyCollection<(Guid Id, Guid ProjectId, string Name, ScanProgress Progress)>>(async context =>
                (await context.ScanResults
                    .ByIds(ids)
                    .WithProject()
                    .WithProgress()
                    .Select(x => new
                    {
                        x.Id,
                        x.ProjectId,
                        ProjectName = x.Project.Name,
                        x.Progress
                    })
                    .ToListAsync(cancellationToken))
                .Select(x => new
                {
                    x.Id,
                    x.ProjectId,
                    x.ProjectName,
                    Progress = DbScanResultProgressEntity.FromDbConverter(x.Progress)
                })
                .Select(x => (x.Id, x.ProjectId, x.ProjectName, x.Progress))
                .ToList());
        }

        /// <summary>
        /// Returns one entry per project in ids from NotTempProjects, with the policy state and
        /// progress of its latest scan, or nulls when it has none.
        /// </summary>
        public async Task<IReadOnlyCollection<(Guid Id, string Name, PolicyState? PolicyState, ScanProgress? Progress)>>
            GetProjectStagesAsync(IReadOnlyCollection<Guid> ids, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();

            // Groups scans by project to get the latest ScanDate, joins back to find the scan with
            // that date, then inner joins statistic and progress. A latest scan lacking either row
            // drops out here, and two scans sharing the latest date both match and give two rows
            // for that project.
            var lastScanResults = context.ScanResults
                .GroupBy(x => x.ProjectId, x => x.ScanDate, (projectId, dates) => new { ProjectId = projectId, ScanDate = dates.Max() })
                .InnerJoin(context.ScanResults, (x, y) => x.ProjectId == y.ProjectId && x.ScanDate == y.ScanDate, (x, y) => y)
                .InnerJoin(context.ScanResultStatistics, (x, y) => x.Id == y.ScanResultId, (x, y) => new { x.ProjectId, y.ScanResultId, y.PolicyState })
                .InnerJoin(context.ScanResultProgresses, (x, y) => x.ScanResultId == y.ScanResultId, (x, y) => new { x.ProjectId, x.ScanResultId, x.PolicyState, Progress = new ScanProgress(y.Stage, y.SubStage, y.Value) });

            // Left join keeps projects that have no row in lastScanResults.
            var query = context.NotTempProjects
                .ByIds(ids)
                .LeftJoin(lastScanResults, (x, y) => x.Id == y.ProjectId, (x, y) => new
                {
                    x.Id,
                    x.Name,
                    y.ScanResultId,
                    y.PolicyState,
                    y.Progress
                });

            // Rows where ScanResultId equals Guid.Empty are read as having no scan, and both
            // nullable fields are set to null instead of passing through the unmatched values.
            return (await query.ToListAsync(cancellationToken))
                .Select(x => (
                    x.Id,
                    x.Name,
                    x.ScanResultId == Guid.Empty ? (PolicyState?)null : x.PolicyState,
                    x.ScanResultId == Guid.Empty ? (ScanProgress?)null : x.Progress))
                .ToList();
        }

        /// <summary>
        /// A scan inherits the chain id of its previous scan; with no previous id, no previous row
        /// or a null ScanChainId, its own id starts a new chain. Example: B with previous A whose
        /// chain id is A gets chain id A.
        /// </summary>
        static async Task<Guid> GetChainIdAsync(Context context, Guid scanId, Guid? prevScanId, CancellationToken token = default)
        {
            var chainId = prevScanId.HasValue
                ? (await context.ScanResults.ById(prevScanId.Value).SingleOrDefaultAsync(token))?.ScanChainId
                : null;
            return chainId ?? scanId;
        }

        public async Task AddScanResultAsync(
            ScanResult scanResult,
            IScanSettings scanSettings,
            CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();
            // The settings, scan, progress and statistic writes and the ScanDate read all share
            // this transaction; an exception before CommitAsync leaves none of them committed.
            await using var transaction = await context.BeginTransactionAsync(cancellationToken);
            if (scanSettings != null)
            {
                // The settings row is inserted or replaced, then its ChangingDate is set to the
                // database's current UTC timestamp rather than the application clock.
                await context.InsertOrReplaceAsync(DbSettingsEntity.ToDbConverter(scanSettings), token: cancellationToken);
                await context.Settings
                    .ById(scanSettings.Id)
                    .Set(x => x.ChangingDate, () => LinqToDB.Sql.CurrentTimestampUtc)
                    .UpdateAsync(cancellationToken);
            }
            
            // The chain id is resolved before the insert because the converted scan row stores it.
            var chainId = await GetChainIdAsync(context, scanResult.Id, scanResult.PreviousScanResultId, cancellationToken);
            await context.InsertAsync(DbScanResultEntity.ToDbConverter(scanResult,chainId), token: cancellationToken);

            // Progress and statistic rows are keyed by the scan id and written after the scan row.
            await context.InsertAsync(DbScanResultProgressEntity.ToDbConverter(scanResult.Progress, scanResult.Id),
                token: cancellationToken);

            await context.InsertAsync(
                DbScanResultStatisticEntity.ToDbConverter(scanResult.Statistic, scanResult.Id),
                token: cancellationToken);
           
            // ScanDate is read back from the stored row and written onto the caller's object, so
            // the caller sees the value the database holds.
            scanResult.ScanDate = await context.ScanResults
                .ById(scanResult.Id)
                .Select(x => x.ScanDate)
                .SingleAsync(cancellationToken);

            await transaction.CommitAsync(cancellationToken);
        }

        /// <summary>
        /// All scans in the collection are updated in one transaction; settings are not touched and
        /// ScanDate is not read back. An empty collection commits an empty transaction.
        /// </summary>
        public async Task UpdateScanResultsAsync(
            IReadOnlyCollection<ScanResult> scanResults,
            CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();
            await using var transaction = await context.BeginTransactionAsync(cancellationToken);
            foreach (var scanResult in scanResults)
            {
                // The chain id is recomputed for each scan, so a changed PreviousScanResultId
                // moves the scan into the previous scan's chain.
                var chainId = await GetChainIdAsync(context, scanResult.Id, scanResult.PreviousScanResultId, cancellationToken);
                await context.UpdateAsync(DbScanResultEntity.ToDbConverter(scanResult, chainId), token: cancellationToken);

                await context.UpdateAsync(DbScanResultProgressEntity.ToDbConverter(scanResult.Progress, scanResult.Id),
                    token: cancellationToken);

                await context.UpdateAsync(
                    DbScanResultStatisticEntity.ToDbConverter(scanResult.Statistic, scanResult.Id),
                    token: cancellationToken);
            }

            await transaction.CommitAsync(cancellationToken);
        }

        public Task UpdateScanResultDateAsync(ScanResult scanResult, CancellationToken cancellationToken = default)
        {
            // Only the ScanDate column of the row with this id is changed; the rest of scanResult
            // is ignored.
            return UsingContextAsync(context => context.ScanResults
                .ById(scanResult.Id)
                .SetUtcNow(x => x.ScanDate)
                .UpdateAsync(cancellationToken));
        }

        public async Task UpdateScanResultAsync(
            ScanResult scanResult,
            IScanSettings scanSettings,
            CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();
            await using var transaction = await context.BeginTransactionAsync(cancellationToken);
            if (scanSettings != null)
            {
                // Unlike AddScanResultAsync, this only updates an existing settings row; if none
                // matches, no row is changed and nothing is inserted.
                await context.Settings
                    .ById(scanSettings.Id)
                    .Set(scanSettings)
                    .UpdateAsync(cancellationToken);
            }
            
            var chainId = await GetChainIdAsync(context, scanResult.Id, scanResult.PreviousScanResultId, cancellationToken);
            await context.UpdateAsync(DbScanResultEntity.ToDbConverter(scanResult, chainId), token: cancellationToken);

            await context.UpdateAsync(DbScanResultProgressEntity.ToDbConverter(scanResult.Progress, scanResult.Id),
                token: cancellationToken);

            await context.UpdateAsync(
                DbScanResultStatisticEntity.ToDbConverter(scanResult.Statistic, scanResult.Id),
                token: cancellationToken);

            // Same read-back as in AddScanResultAsync, done inside the transaction so it sees the
            // uncommitted update.
            scanResult.ScanDate = await context.ScanResults
                .ById(scanResult.Id)
                .Select(x => x.ScanDate)
                .SingleAsync(cancellationToken);

            await transaction.CommitAsync(cancellationToken);
        }

        public Task UpdateScanResultStatisticAsync(
            Guid scanResultId,
            ScanResultStatistic statistic,
            CancellationToken cancellationToken = default)
        {
            // Single update outside any transaction; if no statistic row exists for the id,
            // nothing changes.
            return UsingContextAsync(context => context.UpdateAsync(
                DbScanResultStatisticEntity.ToDbConverter(statistic, scanResultId),
                token: cancellationToken));
        }

        public Task UpdateScanResultProgressAsync(
            Guid scanResultId,
            ScanProgress progress,
            CancellationToken cancellationToken = default)
        {
            // Same pattern for the progress row: one update by scan id, no transaction, no insert
            // when the row is missing.
            return UsingContextAsync(context => context.UpdateAsync(
                DbScanResultProgressEntity.ToDbConverter(progress, scanResultId),
                token: cancellationToken));
        }

        public Task<IReadOnlyCollection<ScanResult>> GetScanResultsAsync(
            IReadOnlyCollection<Guid> ids,
            CancellationToken cancellationToken = default)
        {
            // Ids without a row are left out, and results come in database order since no OrderBy
            // is applied.
            return UsingContextAsync(async context => (await context.ScanResults
                    .ByIds(ids)
                    .WithStatisticAndProgress()
                    .ToListAsync(cancellationToken))
                .Select(x => x.FromDbConverter())
                .ToList()
                .ToReadOnlyCollection());
        }

        public Task<ScanResult> GetScanResultAsync(Guid scanResultId, CancellationToken cancellationToken = default)
        {
            // Null when the id is not found; SingleOrDefaultAsync throws if more than one row
            // matches.
            return UsingContextAsync(async context => (await context.ScanResults
                .ById(scanResultId)
                .WithStatisticAndProgress()
                .SingleOrDefaultAsync(cancellationToken))?.FromDbConverter());
        }

        /// <summary>
        /// Two round trips: the scan entity is loaded first because ForwardChain takes the entity,
        /// then the ids it selects are returned oldest first. A missing scan gives an empty array.
        /// </summary>
        public async Task<IReadOnlyCollection<Guid>> GetNextScanResultIdsAsync(
            Guid scanResultId,
            CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();
            var scanResult = await context.ScanResults
                .ById(scanResultId)
                .SingleOrDefaultAsync(cancellationToken);

            return scanResult == null
                ? Array.Empty<Guid>()
                : await context.ScanResults
                    .ForwardChain(scanResult)
                    .OrderBy(x => x.ScanDate)
                    .Select(x => x.Id)
                    .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Returns the rows BackwardChain selects for the scan, with statistic and progress,
        /// ordered oldest first; empty when the scan does not exist.
        /// </summary>
        public async Task<IReadOnlyCollection<ScanResult>> GetScanResultChainAsync(
            Guid scanResultId,
            CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();
            var scanResult = await context.ScanResults.ById(scanResultId).SingleOrDefaultAsync(cancellationToken);
            if (scanResult == null)
                return Array.Empty<ScanResult>();

            var chain = await context.ScanResults
                .BackwardChain(scanResult)
                .WithStatisticAndProgress()
                .OrderBy(x => x.ScanDate)
                .ToListAsync(cancellationToken);

            return chain
                .Select(DbScanResultEntity.FromDbConverter)
                .ToList();
        }

        /// <summary>
        /// When the scan is missing, the transaction is never committed and nothing changes.
        /// Otherwise issue markers, issues, file-tree nodes and the chain link are moved before the
        /// row is deleted, all in one transaction.
        /// </summary>
        public async Task DeleteScanResultAsync(Guid scanResultId, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();
            await using var transaction = await context.BeginTransactionAsync(cancellationToken);
            var scanResult = context.ScanResults
                .ById(scanResultId)
                .SingleOrDefault();
            
            if (scanResult != null)
            {
                // Issues marked as old in the deleted scan lose that marker.
                await context.Issues
                    .Where(x => x.IsOldInScanResultId == scanResultId)
                    .Set(x => x.IsOldInScanResultId, () => null)
                    .UpdateAsync(cancellationToken);
                
                // The next scan of the same project by ScanDate, skipping canceled and suspended
                // scans; null when there is none.
                var newScanResult = await context.ScanResults
                    .Where(x => x.ProjectId == scanResult.ProjectId)
                    .WithProgress()
                    .Where(x => x.Progress.Stage != Stage.ScanCanceled)
                    .Where(x => x.Progress.Stage != Stage.Suspended)
                    .Where(x => x.ScanDate > scanResult.ScanDate)
                    .OrderBy(x => x.ScanDate)
                    .Select(x => (Guid?) x.Id)
                    .FirstOrDefaultAsync(cancellationToken);

                // Issues first seen in the deleted scan get their new-in marker moved to that next
                // scan, or cleared when it is null.
                await context.Issues
                    .Where(x => x.IsNewInScanResultId == scanResultId)
                    .Set(x => x.IsNewInScanResultId, newScanResult)
                    .UpdateAsync(cancellationToken);

                // The row found is the scan that lists the deleted one as its previous scan;
                // SingleOrDefaultAsync throws if two scans point at it.
                var prevScanResult = await context.ScanResults
                    .Where(x => x.PreviousScanResultId == scanResultId)
                    .SingleOrDefaultAsync(cancellationToken);

                if (prevScanResult != null)
                {
                    // Issues belonging to the deleted scan are reassigned to that scan.
                    await context.Issues
                        .ByScanResultId(scanResultId)
                        .Set(x => x.ScanResultId, prevScanResult.Id)
                        .UpdateAsync(cancellationToken);

                    // Each scan is expected to have at most one Vfs entity; the tree merge below
                    // runs only when both scans have one.
                    var newId = await context.VfsEntities
                        .ByScanResultId(scanResultId)
                        .Select(x => (Guid?) x.Id)
                        .SingleOrDefaultAsync(cancellationToken);
                    var oldId = await context.VfsEntities
                        .ByScanResultId(prevScanResult.Id)
                        .Select(x => (Guid?)x.Id)
                        .SingleOrDefaultAsync(cancellationToken);
                    if (newId != null && oldId != null)
                    {
                        var newTreePaths = await context.VfsNodeEntities
                            .ByVfsId(newId.Value)
                            .Select(x => x.NodePath)
                            .ToListAsync(cancellationToken);
                        var oldTreePaths = await context.VfsNodeEntities
                            .ByVfsId(oldId.Value)
                            .Select(x => x.NodePath)
                            .ToListAsync(cancellationToken);
                        // Paths present only in the deleted scan's tree. Example: deleted tree has
                        // /a and /b, the other has /b, so only /a is moved.
                        var keysToMove = newTreePaths.Except(oldTreePaths).ToList();

                        // Moving those nodes to the other tree first leaves only shared paths in
                        // the deleted tree for the join below.
                        await context.VfsNodeEntities
                            .ByVfsId(newId.Value)
                            .Where(x => keysToMove.Contains(x.NodePath))
                            .Set(x => x.VfsId, oldId)
                            .UpdateAsync(cancellationToken);

                        // For each path in both trees, the node in the surviving tree gets the
                        // bitwise OR of both nodes' core flags. Example: 0b01 with 0b10 gives
                        // 0b11.
                        await (from l in context.VfsNodeEntities.ByVfsId(newId.Value)
                            join r in context.VfsNodeEntities.ByVfsId(oldId.Value) on l.NodePath equals r.NodePath
                            select new { oldNode = l, newNode = r })
                                .Set(x => x.newNode.ScanByCores, x => x.oldNode.ScanByCores | x.newNode.ScanByCores)
                                .Set(x => x.newNode.ScanningByCores, x => x.oldNode.ScanningByCores | x.newNode.ScanningByCores)
                                .Set(x => x.newNode.ScannedByCores, x => x.oldNode.ScannedByCores | x.newNode.ScannedByCores)
                            .UpdateAsync(cancellationToken);
                    }

                    // The surviving scan takes over the deleted scan's PreviousScanResultId: with
                    // A, B, C linked in that order, deleting B makes C point at A. ScanChainId is
                    // not changed.
                    await context.ScanResults
                        .ById(prevScanResult.Id)
                        .Set(x => x.PreviousScanResultId, scanResult.PreviousScanResultId)
                        .UpdateAsync(cancellationToken);
                }

                // The scan row is deleted last, after every reference to it has been moved.
                await context.ScanResults
                    .ById(scanResultId)
                    .DeleteAsync(cancellationToken);

                await transaction.CommitAsync(cancellationToken);
            }
        }

        /// <summary>
        /// Deletes every row BackwardChain selects for the scan, without a transaction; a missing
        /// scan does nothing.
        /// </summary>
        public async Task DeleteScanResultChainAsync(Guid scanResultId, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();

            var scanResult = await context.ScanResults.ById(scanResultId).SingleOrDefaultAsync(cancellationToken);

            if (scanResult != null)
            {
                await context.ScanResults
                    .BackwardChain(scanResult)
                    .DeleteAsync(cancellationToken);
            }
        }
        /// <summary>
        /// Issues from every scan that BackwardChain selects, with their linked tickets, are
        /// streamed as JSON into the stream one entity at a time. The call is awaited inside the
        /// using so the context stays open while the enumerator reads. A missing scan writes
        /// nothing.
        /// </summary>
        public async Task ReadIssuesAsync(Guid scanResultId, Stream stream, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();
            var scanResult = await context.ScanResults
                .ById(scanResultId)
                .SingleOrDefaultAsync(cancellationToken);

            if (scanResult != null)
            {
                var ids = await context.ScanResults
                    .BackwardChain(scanResult)
                    .Select(x => x.Id)
                    .ToListAsync(cancellationToken);

                await WriteJsonDataToStreamAsync(
                    stream,
                    context.Issues
                        .ByScanResultIds(ids)
                        .WithLinkedTickets()
                        .AsAsyncEnumerable()
                        .GetAsyncEnumerator(cancellationToken),
                    x => Common.Serialization.EntitySerializerJson.Serialize(DbIssueEntity.FromDbConverter(x)),
                    cancellationToken);
            }
        }
    }
}

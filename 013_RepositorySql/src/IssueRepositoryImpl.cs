/*
 * Reads and writes issue descriptions, issue metadata, issues, per-project issue counters and
 * issue ticket links in a SQL database through LinqToDB contexts. Each public method opens its own
 * context, either directly with CreateContext under await using or through the base
 * UsingContextAsync. Batch writes run in one transaction per call. Description and metadata
 * changes raise events once the database work is done. New issues get a project-scoped counter
 * from an optimistic insert-and-retry loop, and reads by scan result collect issues from the whole
 * chain of scan results, ordered by counter.
 */
using System;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LinqToDB;
using LinqToDB.Data;
using Repository.Sql.DbModel;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Npgsql;
using Utilities.Common;
using Utilities.Common.Extensions;

namespace Repository.Sql
{
	/// <summary>
	/// An implementation of the issue repository backed by the SQL database
	/// </summary>
	internal sealed class IssueRepositoryImpl : RepositoryImpl
	{
		public IssueRepositoryImpl(ILogger logger, DbContextFactory contextFactory) : base(logger, contextFactory)
		{
		}

		/// <summary>
		/// Raised when issue description entry is inserted or updated
		/// </summary>
		public event EventHandler<ReadOnlyEventArgs<IssueDescriptionBase>> IssueDescriptionUpserted;

		/// <summary>
		/// Raised when issue description entry is deleted
		/// </summary>
		public event EventHandler<ReadOnlyEventArgs<IssueTypeKey>> IssueDescriptionDeleted;

		/// <summary>
		/// Raised when issue metadata is inserted or updated
		/// </summary>
		public event EventHandler<ReadOnlyEventArgs<IssueBaseMetadata>> IssueMetadataUpserted;

		/// <summary>
		/// Raised when issue metadata is deleted
		/// </summary>
		public event EventHandler<ReadOnlyEventArgs<IssueTypeKey>> IssueMetadataDeleted;

		/// <inheritdoc />
		public Task<IReadOnlyCollection<IssueDescriptionBase>> GetIssueDescriptionsAsync(CancellationToken cancellationToken = default)
		{
            return UsingContextAsync(async context =>
			{
				// The whole table is loaded into memory first, and the conversion and read-only
				// wrapping happen client-side.
				return (await context.IssueDescriptions.ToListAsync(cancellationToken)).Fetch().ToList().ToReadOnlyCollection();
			});
		}

		/// <inheritdoc />
		public async Task UpsertIssueDescriptionsAsync(IReadOnlyCollection<IssueDescriptionBase> issueDescriptions, CancellationToken cancellationToken = default)
		{
            await using var context = CreateContext();
            // Kept in a separate variable so it can be committed explicitly while still being
            // disposed with the method. If any replace fails before the commit, nothing from the
            // batch is committed.
            var transaction = await context.BeginTransactionAsync(cancellationToken);
            await using var transactionDispose = transaction;
            foreach (var dbIssueDescriptionEntity in issueDescriptions.Select(DbIssueDescriptionEntity.ToDbConverter))
            {
                // Insert-or-replace makes the call idempotent: resending the same description
                // overwrites the stored row instead of failing on a duplicate key.
                await context.InsertOrReplaceAsync(dbIssueDescriptionEntity, token: cancellationToken);
            }
            await transaction.CommitAsync(cancellationToken);
            
            // Events are raised only after the commit, one per input item, so subscribers never
            // see rows that could still be rolled back. The null check skips the loop when there
            // are no subscribers.
            if (IssueDescriptionUpserted != null)
            {
                foreach (var issueDescription in issueDescriptions)
                {
                    IssueDescriptionUpserted.SafeInvoke(this, issueDescription);
                }
            }
		}

		/// <inheritdoc />
		public async Task DeleteIssueDescriptionAsync(IssueTypeKey key, CancellationToken cancellationToken = default)
		{
            await using var context = CreateContext();
            // The key is split into its value and type to match the table's composite identity.
            // The event below is raised whether or not a row was actually deleted.
            await context.IssueDescriptions.ById(key.Value, key.Type).DeleteAsync(cancellationToken);
            IssueDescriptionDeleted.SafeInvoke(this, key);
		}

		/// <inheritdoc />
		public Task<IReadOnlyCollection<IssueBaseMetadata>> GetIssueMetadatasAsync(CancellationToken cancellationToken = default)
		{
            return UsingContextAsync(async context =>
            {
                // Same pattern as the description read: the whole table is fetched, then converted
                // in memory.
                return (await context.IssueMetadatas.ToListAsync(cancellationToken)).Fetch().ToList().ToReadOnlyCollection();
            });
		}

		/// <inheritdoc />
		public async Task UpsertIssueMetadatasAsync(IReadOnlyCollection<IssueBaseMetadata> issueMetadatas, CancellationToken cancellationToken = default)
		{
            await using var context = CreateContext();
            // One transaction for the whole batch, committed only after every metadata row has
            // been inserted or replaced.
            var transaction = await context.BeginTransactionAsync(cancellationToken);
            await using var transactionDispose = transaction;
            foreach (var dbIssueMetadataEntity in issueMetadatas.Select(DbIssueMetadataEntity.ToDbConverter))
            {
                await context.InsertOrReplaceAsync(dbIssueMetadataEntity, token: cancellationToken);
            }

            await transaction.CommitAsync(cancellationToken);
            
            
            // Handlers run after the commit, one call per metadata item in input order.
            if (IssueMetadataUpserted != null)
			{
                foreach (var issueMetadata in issueMetadatas)
                {
                    IssueMetadataUpserted.SafeInvoke(this, issueMetadata);
                }
			}
		}

        /// <inheritdoc />
        public async Task DeleteIssueMetadataAsync(IssueTypeKey key, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();
            // The event is raised even when no row matched the key.
            await context.IssueMetadatas.ById(key.Value, key.Type).DeleteAsync(cancellationToken);
            IssueMetadataDeleted.SafeInvoke(this, key);
        }

        /// <inheritdoc />
        public async Task<long> GetIssueCounterAsync(Guid projectId, Guid issueId, CancellationToken cancellationToken = default)
        {
            // we should try to inc counter until it succeeded
            // approach with optimistic locks is more suitable than DB locks 
            // since issues are inserted rarely
            await using var context = CreateContext();
            // Zero is the loop's "no counter yet" marker. Stored counters start at 1, because the
            // maximum of an empty set maps to 0 and is then incremented, so a real counter is
            // never 0.
            var counter = 0L;
            while (counter == 0L)
            {
                // start transaction with the least restricted isolation level.
                // strict isolation should be implemented manually with locks and constraints check
                await using var transaction = await context.BeginTransactionAsync(IsolationLevel.ReadUncommitted, cancellationToken);
                // If this issue already has a counter, it is reused, so asking again for the same
                // issue returns the same number.
                counter = context.IssueCounters
                    .Where(x => x.ProjectId == projectId)
                    .Where(x => x.IssueId == issueId)
                    .Select(x => x.Counter)
                    .SingleOrDefault();

                if (counter != 0)
                {
                    return counter;
                }

                // Next number is the project's current maximum plus one. For example, with
                // counters 1 to 4 already in the project, the new issue gets 5; with no counters,
                // the null maximum becomes 0 and the issue gets 1.
                counter = context.IssueCounters
                    .Where(x => x.ProjectId == projectId)
                    .Max(x => (long?)x.Counter) ?? 0L;

                ++counter;
                try
                {
                    // A concurrent caller may have inserted the same row first; the resulting
                    // unique violation is the signal to retry rather than a failure.
                    await context.InsertAsync(new DbIssueCounterEntity { ProjectId = projectId, IssueId = issueId, Counter = counter }, token: cancellationToken);
                    await transaction.CommitAsync(cancellationToken);
                    return counter;
                }
                catch (PostgresException exception) when (exception.SqlState ==PostgresErrorCodes.UniqueViolation)
                {
                    // no retry if there is no unique violation
                    // we need to bump counter, so set it to 0 for retry
                    Logger.LogDebug("Got insert conflict, retrying");
                    // Resetting to 0 keeps the loop running. The next pass either finds this
                    // issue's row (if the other writer inserted it) or recomputes the maximum. For
                    // example, 5 was taken, so 6 is tried.
                    counter = 0L;
                }
            }

            return counter;
        }
        
        /// <summary>
        /// Generate and set counter for issue inside project (or other entity)
        /// </summary>
        /// <param name="projectId">Project id in which issue is scanned. It is used as entity scope.</param>
        /// <param name="issue">Issue which should be updated with the new counter</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Issue with counter</returns>
        private async Task<IssueBase> UpdateIssueCounterAsync(Guid projectId, IssueBase issue, CancellationToken cancellationToken = default)
        {
            // The counter is obtained in its own context and committed there, independently of any
            // transaction the caller holds.
            issue.Counter = await GetIssueCounterAsync(projectId, issue.InternalId, cancellationToken);
            return issue;
        }

        /// <inheritdoc />
        public async Task AddIssuesAsync(Guid projectId, IReadOnlyCollection<IssueBase> issues, CancellationToken cancellationToken = default)
		{
            await using var context = CreateContext();
            // All issue rows and ticket links for this call are inserted in this single
            // transaction.
            var transaction = await context.BeginTransactionAsync(cancellationToken);
            await using var transactionDispose = transaction;
            
            foreach (var issue in issues)
            {
                // The counter is set on the passed issue object itself before conversion, so the
                // caller's instances carry their new counters after the call.
                var dbIssueEntity = DbIssueEntity.ToDbConverter(await UpdateIssueCounterAsync(projectId, issue, cancellationToken));
                await context.InsertAsync(dbIssueEntity, token: cancellationToken);
                // A null ticket list is treated as empty, so the issue is inserted without links.
                foreach (var ticketLink in issue.LinkedTickets ?? Array.Empty<TicketLink>())
                {
                    await context.InsertAsync(DbTicketLinkEntity.ToDbConverter(ticketLink, issue.InternalId), token: cancellationToken);
                }
            }

            await transaction.CommitAsync(cancellationToken);
		}

		/// <inheritdoc />
		public Task DeleteIssueAsync(Guid issueId, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context =>
            {
                // Only the issue row is deleted here.
                return context.Issues.ById(issueId).DeleteAsync(cancellationToken);
            });
        }

		/// <inheritdoc />
		public async Task UpdateIssuesAsync(IReadOnlyCollection<IssueBase> issues, CancellationToken cancellationToken = default)
		{
            await using var context = CreateContext();
            // Updates of all issues and their links commit together or not at all.
            var transaction = await context.BeginTransactionAsync(cancellationToken);
            await using var transactionDispose = transaction;

            foreach (var issue in issues)
            {
                await context.UpdateAsync(DbIssueEntity.ToDbConverter(issue), token: cancellationToken);
                // Ticket links are replaced wholesale: all existing links for the issue are
                // removed, then the current list is inserted. A null list therefore leaves the
                // issue with no links.
                await context.TicketLinks.Where(x => x.IssueId == issue.InternalId).DeleteAsync(cancellationToken);
                foreach (var ticketLink in issue.LinkedTickets ?? Array.Empty<TicketLink>())
                {
                    await context.InsertAsync(DbTicketLinkEntity.ToDbConverter(ticketLink, issue.InternalId), token: cancellationToken);
                }
            }

            await transaction.CommitAsync(cancellationToken);
		}

		/// <inheritdoc />
		public Task<IssueBase> GetIssueAsync(Guid issueId, CancellationToken cancellationToken = default)
		{
            return UsingContextAsync(async context =>
            {
                // Yields null when no issue has this id, instead of throwing.
                var dbIssue = await context.Issues.ById(issueId).WithLinkedTickets().SingleOrDefaultAsync(cancellationToken);
                return dbIssue?.FromDbConverter();
            });
		}

		/// <inheritdoc />
		public async Task<IReadOnlyCollection<IssueBase>> GetIssuesAsync(IReadOnlyCollection<Guid> ids, CancellationToken cancellationToken = default)
		{
            await using var context = CreateContext();
            // Ticket links are not loaded in this overload.
            var dbIssues = await context.Issues.ByIds(ids).ToListAsync(cancellationToken);
            return dbIssues.Select(DbIssueEntity.FromDbConverter).ToList();
		}

		/// <inheritdoc />
		public async Task<IReadOnlyCollection<IssueBase>> GetIssuesAsync(Guid scanResultId, IReadOnlyCollection<IssueApprovalState> approvalStates = null, CancellationToken cancellationToken = default)
		{
            await using var context = CreateContext();
            var baseScanResult = await context.ScanResults.ById(scanResultId).SingleOrDefaultAsync(cancellationToken);
            // An unknown scan result gives an empty result rather than an error.
            if (baseScanResult == null)
            {
                return Array.Empty<IssueBase>();
            }
            
            // Issue lookup covers every scan result id returned by BackwardChain for the base scan
            // result, not only the requested one.
            var scanResultIds = await context.ScanResults.BackwardChain(baseScanResult).Select(x => x.Id).ToListAsync(cancellationToken);
            // Filters are composed on the query and run in the database; ordering by counter keeps
            // the result order stable between calls.
            var dbIssues = await context.Issues
                .ByScanResultIds(scanResultIds)
                .ByApprovalStates(approvalStates)
                .WithLinkedTickets()
                .OrderBy(x => x.Counter) // deterministic ordering required for equipments chaining
                .ToListAsync(cancellationToken);
            
            return dbIssues.Select(DbIssueEntity.FromDbConverter).ToList();
		}

        /// <inheritdoc />
		public async Task<IReadOnlyCollection<IssueBaseInfo>> GetIssuesWithBaseInfoAsync(Guid scanResultId, CancellationToken cancellationToken = default)
		{
            await using var context = CreateContext();

            // Unknown scan result ids return an empty collection.
            var baseScanResult = await context.ScanResults.ById(scanResultId).SingleOrDefaultAsync(cancellationToken);
            if (baseScanResult == null)
            {
                return Array.Empty<IssueBaseInfo>();
            }

            var scanResultIds = await context.ScanResults.BackwardChain(baseScanResult).Select(x => x.Id).ToListAsync(cancellationToken);

            // The projection runs in the database, so only the listed columns travel back.
            return await context.Issues
                .ByScanResultIds(scanResultIds)
                .WithLinkedTickets()
                .OrderBy(x => x.Counter) // deterministic ordering required for equipments chaining
                .Select(x => new IssueBaseInfo
                {
                    ScanResultId = x.ScanResultId,
                    IssueType = x.IssueType,
                    Level = x.Level,
                    ApprovalState = x.ApprovalState,
                    Counter = x.Counter,
                    Id = x.Id,
                    IsFavorite = x.IsFavorite,
                    IsSuppressed = x.IsSuppressed,
                    IsSuspected = x.IsSuspected,
                    BestPlaceToFixFile = x.BestPlaceToFixFile,
                    BestPlaceToFixLine = x.BestPlaceToFixLine,
                    IsSecondOrder = x.IsSecondOrder ?? false,
                    ScanMode = x.ScanMode ?? ScanMode.Unknown,
                    HasJiraTicket = x.LinkedTickets.Any(),
                    SourceFile = x.SourceFile,
                    SourceLine = x.SourceLine,
                    VulnerableValue = x.VulnerableValue,
                    EntryPointFile = x.EntryPointFile,
                    EntryPointLine = x.EntryPointLine,
                    Function = x.Function,
                    ComponentName = x.ComponentName,
                    ComponentVersion = x.ComponentVersion,
                    Type = x.Type,
                    Source = x.Source,
                    RuleName = x.RuleName,
                    AdditionalConditions = x.AdditionalConditions,
                    IsNew = x.IsNewInScanResultId.HasValue && x.IsNewInScanResultId.Value == scanResultId
                })
                .ToListAsync(cancellationToken);
		}
        
        /// <inheritdoc />
        public Task<IReadOnlyCollection<Guid>> GetScanResultsIdsAsync(IReadOnlyCollection<Guid> issueIds, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context =>
            {
                // Distinct collapses duplicates when several issues share a scan result, so the
                // result can be shorter than the input list.
                return context.Issues.ByIds(issueIds).Select(x => x.ScanResultId).Distinct().ToReadOnlyCollectionAsync(cancellationToken);
            });
        }

        /// <inheritdoc />
        public Task<Guid?> GetScanResultIdAsync(Guid issueId, CancellationToken cancellationToken = default)
		{
			return UsingContextAsync(context =>
			{
				// Casting to a nullable Guid makes a missing issue come back as null rather than
				// an empty Guid.
				return context.Issues.ById(issueId).Select(x => (Guid?)x.ScanResultId).FirstOrDefaultAsync(cancellationToken);
			});
		}

		/// <inheritdoc />
		public Task<bool> InsertLinkedTicketAsync(Guid issueId, TicketLink ticketLink, CancellationToken cancellationToken)
		{
            return UsingContextAsync(async context =>
            {
                // Insert-or-replace means re-linking the same ticket succeeds. The result is true
                // when the database reports at least one affected row.
                return await context.InsertOrReplaceAsync(DbTicketLinkEntity.ToDbConverter(ticketLink, issueId), token: cancellationToken) > 0;
            });
		}

		/// <inheritdoc />
		public Task<bool> RemoveLinkedTicketAsync(Guid issueId, TicketLink ticketLink, CancellationToken cancellationToken)
		{
            return UsingContextAsync(async context =>
            {
                // A link is matched by issue, ticket id and connection id together; the result is
                // false when no such link existed.
                return await context.TicketLinks.Where(x => x.IssueId == issueId).Where(x => x.TicketId == ticketLink.TicketId).Where(x => x.ConnectionId == ticketLink.ConnectionId).DeleteAsync(cancellationToken) > 0;
            });
		}
	}
}

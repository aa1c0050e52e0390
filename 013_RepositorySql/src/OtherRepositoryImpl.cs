/*
 * Stores and reads a mixed set of records through LINQ to DB: mail profiles, SAST and YARA rule
 * text, global settings, PM patterns, scan errors, discarded issue hashes, scan-related files,
 * issue type key statistics, policy rules, issue tracker integration settings, and per-user or
 * per-access-token report and project settings. Single-statement reads and writes run their lambda
 * through the base class's UsingContextAsync. Methods that must run several statements together
 * create their own context with CreateContext, open a transaction and commit only after every step
 * has succeeded. Several writes use InsertOrReplaceAsync as an upsert on the table key, while the
 * report and project settings writes try an update first and insert when no row matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using AI.Enterprise.Contracts;
using AI.Enterprise.IssueTracker.Entities;
using AI.Mailing.Repository.Contracts;
using Microsoft.Extensions.Logging;
using LinqToDB;
using Messages.AI2;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Repository.Common;
using Repository.Common.Exceptions;
using Repository.Sql.DbModel;
using Utilities.Common.Extensions;

namespace Repository.Sql
{
    /// <summary>
    /// Each public method is self-contained and keeps no state between calls; the logger and
    /// context factory go straight to the base class.
    /// </summary>
    internal sealed class OtherRepositoryImpl : RepositoryImpl
    {
        public OtherRepositoryImpl(ILogger logger, DbContextFactory contextFactory) : base(logger, contextFactory)
        {
        }


        /// <summary>
        /// The Db-to-domain projection is an expression, so the conversion becomes part of the SQL
        /// select rather than running on loaded entities.
        /// </summary>
        public Task<IReadOnlyCollection<MailProfile>> GetAllMailProfilesAsync(CancellationToken cancellationToken)
        {
            return UsingContextAsync(context =>
                context.MailProfiles
                    .Select(DbMailProfileEntity.FromDbExpression)
                    .ToReadOnlyCollectionAsync(cancellationToken));
        }

        /// <summary>
        /// SingleOrDefaultAsync yields null when no profile has this id and throws if more than one
        /// matches; the trailing ! only reconciles the nullable result type.
        /// </summary>
        public Task<MailProfile?> GetMailProfileAsync(Guid mailProfileId, CancellationToken cancellationToken)
        {
            return UsingContextAsync(context => context.MailProfiles
                .ById(mailProfileId)
                .Select(DbMailProfileEntity.FromDbExpression)
                .SingleOrDefaultAsync(cancellationToken))!;
        }

        public Task AddMailProfileAsync(MailProfile mailProfile, CancellationToken cancellationToken)
        {
            return UsingContextAsync(context => context.InsertAsync(DbMailProfileEntity.ToDbConverter(mailProfile), token: cancellationToken));
        }

        /// <summary>
        /// UpdateAsync matches the row by the converted entity's key and its affected-row count is
        /// dropped, so an unknown profile passes silently.
        /// </summary>
        public Task UpdateMailProfileAsync(MailProfile mailProfile, CancellationToken cancellationToken)
        {
            return UsingContextAsync(context => context.UpdateAsync(DbMailProfileEntity.ToDbConverter(mailProfile), token: cancellationToken));
        }

        /// <summary>
        /// Unlike the other deletes here, this one checks the affected-row count and reports a
        /// missing row as an error.
        /// </summary>
        public async Task<Guid> DeleteMailProfileAsync(Guid mailProfileId, CancellationToken cancellationToken)
        {
            await using var context = CreateContext();

            var result = await context.MailProfiles.ById(mailProfileId).DeleteAsync(cancellationToken);

            // Any count other than exactly one is treated as not found; for example, an unknown id
            // deletes 0 rows and throws RepositoryErrorCode.NotFound.
            if (result != 1)
            {
                throw new RepositoryException(RepositoryErrorCode.NotFound, $"Mail profile with id '{mailProfileId}' not found");
            }

            // Returns the id it was given so callers can chain on the deleted key.
            return mailProfileId;
        }

        /// <summary>
        /// The ScanAppType is written as the row Id, so saving rules for a type that already has
        /// some replaces them rather than adding a second row.
        /// </summary>
        public Task SaveSastRulesAsync(string rules, ScanAppType type, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.InsertOrReplaceAsync(new DbSastRulesEntity
            {
                Id = type,
                Rules = rules
            }, token: cancellationToken));
        }

        /// <summary>
        /// Returns null when no rules were ever saved for this type.
        /// </summary>
        public Task<string?> GetSastRulesAsync(ScanAppType type, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.SastRules
                .Where(x => x.Id == type)
                .Select(x => x.Rules)
                .FirstOrDefaultAsync(cancellationToken));
        }

        /// <summary>
        /// Loads every row into a dictionary from Id to rules text, the same keys written by
        /// SaveSastRulesAsync.
        /// </summary>
        public Task<IReadOnlyDictionary<ScanAppType, string>> GetSastRulesAsync(CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.SastRules
                .ToReadonlyDictionaryAsync(
                    x => x.Id,
                    x => x.Rules,
                    cancellationToken));
        }

        /// <summary>
        /// Only Rules is set on the entity, so which row is inserted or replaced depends on how
        /// DbYaraRulesEntity defines its key; GetYaraRulesAsync reads whichever row comes first.
        /// </summary>
        public Task SaveYaraRulesAsync(string rules, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.InsertOrReplaceAsync(new DbYaraRulesEntity
            {
                Rules = rules
            }, token: cancellationToken));
        }


        /// <summary>
        /// No ordering is applied, so this takes the first row the database returns, or null when
        /// the table is empty.
        /// </summary>
        public Task<string?> GetYaraRulesAsync(CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.YaraRules
                .Select(x => x.Rules)
                .FirstOrDefaultAsync(cancellationToken));
        }


        public Task SaveGlobalSettingsAsync(GlobalSettings settings, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.InsertOrReplaceAsync(DbGlobalSettingsEntity.ToDbConverter(settings),
                    token: cancellationToken));
        }


        /// <summary>
        /// The row is fetched as a Db entity and converted afterwards; ?. turns a missing row into
        /// a null result instead of a call on null.
        /// </summary>
        public Task<GlobalSettings?> GetGlobalSettingsAsync(CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context => (await context.GlobalSettings.FirstOrDefaultAsync(cancellationToken))?.FromDbConverter());
        }

        /// <summary>
        /// The whole table is loaded with ToListAsync before FromDbConverter runs in memory on each
        /// row.
        /// </summary>
        public Task<IReadOnlyCollection<PmPattern>> GetPmPatternsAsync(CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context => (await context.PmPatterns
                    .ToListAsync(cancellationToken))
                .Select(DbPmPatternEntity.FromDbConverter)
                .ToReadOnlyCollection());
        }


        public Task AddPmPatternAsync(PmPattern pattern, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.InsertAsync(DbPmPatternEntity.ToDbConverter(pattern),
                token: cancellationToken));
        }


        public Task UpdatePmPatternAsync(PmPattern pattern, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.UpdateAsync(DbPmPatternEntity.ToDbConverter(pattern),
                token: cancellationToken));
        }


        /// <summary>
        /// The affected-row count is ignored, so deleting an id that does not exist completes
        /// without error.
        /// </summary>
        public Task DeletePmPatternAsync(string id, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.PmPatterns.ById(id).DeleteAsync(cancellationToken));
        }


        /// <summary>
        /// All inserts share one transaction, so either every error is stored or none is: if one
        /// insert throws, the commit is skipped and the transaction is disposed uncommitted,
        /// rolling back the earlier inserts. An empty collection commits an empty transaction.
        /// </summary>
        public async Task AddScanErrorsAsync(IReadOnlyCollection<ScanError> errors, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();

            await using var transaction = await context.BeginTransactionAsync(cancellationToken);

            foreach (var dbScanErrorEntity in errors)
            {
                await context.InsertAsync(DbScanErrorEntity.ToDbConverter(dbScanErrorEntity), token: cancellationToken);
            }

            await transaction.CommitAsync(cancellationToken);
        }

        /// <summary>
        /// Filtering happens in SQL; the conversion to ScanError happens in memory on the loaded
        /// rows.
        /// </summary>
        public Task<IReadOnlyCollection<ScanError>> GetScanErrorsAsync(Guid scanResultId, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context => (await context
                    .ScanErrors
                    .Where(x => x.ScanResultId == scanResultId)
                    .ToListAsync(cancellationToken))
                .Select(DbScanErrorEntity.FromDbConverter)
                .ToList()
                .ToReadOnlyCollection()
            );
        }

        /// <summary>
        /// True as soon as one scan error row exists for the scan result.
        /// </summary>
        public Task<bool> HasScanErrorsAsync(Guid scanResultId, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.ScanErrors.AnyAsync(x => x.ScanResultId == scanResultId, cancellationToken));
        }

        /// <summary>
        /// Replaces the stored set: every existing error for the scan result is deleted and the
        /// given ones are inserted, all in one transaction, so a failed insert leaves the old
        /// errors in place.
        /// </summary>
        public async Task UpdateScanErrorsAsync(Guid scanResultId, IReadOnlyCollection<ScanError> errors, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();

            await using var transaction = await context.BeginTransactionAsync(cancellationToken);

            // The delete runs first so the inserts below do not mix with the previous set; passing
            // an empty collection clears the scan's errors.
            await context.ScanErrors
                .Where(x => x.ScanResultId == scanResultId)
                .DeleteAsync(cancellationToken);

            foreach (var dbScanError in errors)
            {
                await context.InsertAsync(DbScanErrorEntity.ToDbConverter(dbScanError), token: cancellationToken);
            }

            await transaction.CommitAsync(cancellationToken);
        }


        /// <summary>
        /// Only the hash strings are returned, not the row ids.
        /// </summary>
        public Task<IReadOnlyCollection<string>> GetDiscardedIssueHashesAsync(Guid projectId, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context
                .DiscardedHashes
                .Where(x => x.ProjectId == projectId)
                .Select(x => x.Hash)
                .ToReadOnlyCollectionAsync(cancellationToken));
        }

        /// <summary>
        /// Each hash gets a fresh Guid as its row id, so adding the same hash twice for a project
        /// stores two rows.
        /// </summary>
        public async Task AddDiscardedIssueHashesAsync(Guid projectId, IReadOnlyCollection<string> hashes, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();

            await using var transaction = await context.BeginTransactionAsync(cancellationToken);

            foreach (var hash in hashes)
            {
                await context.InsertAsync(new DbDiscardedHashEntity {Id = Guid.NewGuid(), ProjectId = projectId, Hash = hash}, token: cancellationToken);
            }

            await transaction.CommitAsync(cancellationToken);
        }

        /// <summary>
        /// The filter has no ProjectId condition, so a hash is removed from every project that
        /// holds it; the collection becomes an IN list in SQL, and an empty one matches nothing.
        /// </summary>
        public Task DeleteDiscardedIssueHashesAsync(IReadOnlyCollection<string> hashes, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context
                .DiscardedHashes
                .Where(x => hashes.Contains(x.Hash))
                .DeleteAsync(cancellationToken));
        }

        public Task UpsertScanRelatedFilesAsync(ScanRelatedFiles scanRelatedFiles, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context =>
                context.InsertOrReplaceAsync(DbScanRelatedFilesEntity.ToDbConverter(scanRelatedFiles),
                    token: cancellationToken));
        }

        /// <summary>
        /// Returns true when at least one row was deleted, false when the project had none.
        /// </summary>
        public Task<bool> DeleteScanRelatedFilesAsync(Guid projectId, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context => 0 < await context.ScanRelatedFiles
                .Where(x => x.ProjectId == projectId)
                .DeleteAsync(cancellationToken));
        }

        /// <summary>
        /// SingleOrDefaultAsync returns null when the project has no row and throws if it has more
        /// than one.
        /// </summary>
        public Task<ScanRelatedFiles?> GetScanRelatedFilesAsync(Guid projectId, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context => (await context.ScanRelatedFiles
                .SingleOrDefaultAsync(x => x.ProjectId == projectId, cancellationToken))?.FromDbConverter());
        }

        /// <summary>
        /// The statistic is built inside the query from the scan result id and its key array.
        /// </summary>
        public Task<IssueTypeKeyStatistic?> GetIssueTypeKeyStatisticAsync(Guid scanResultId, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.IssueTypeKeyStatistics
                .Where(x => x.ScanResultId == scanResultId)
                .Select(x => new IssueTypeKeyStatistic(x.ScanResultId, x.IssueTypeKeys))
                .SingleOrDefaultAsync(cancellationToken));
        }


        /// <summary>
        /// Merges rather than overwrites: the stored keys are read, combined with the new ones,
        /// de-duplicated and written back in one transaction. For example, stored A, B plus new B,
        /// C gives A, B, C.
        /// </summary>
        public async Task UpsertIssueTypeKeyStatisticAsync(Guid scanResultId, string[] keys, CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();

            await using var transaction = await context.BeginTransactionAsync(cancellationToken);

            // A scan result with no row yet starts from an empty array, so the first call simply
            // stores the distinct new keys.
            var issueTypeKeys = await context.IssueTypeKeyStatistics.Where(x => x.ScanResultId == scanResultId)
                .Select(x => x.IssueTypeKeys)
                .SingleOrDefaultAsync(cancellationToken)
                       ?? Array.Empty<string>();

            issueTypeKeys = issueTypeKeys.Concat(keys)
                .Distinct()
                .ToArray();

            // InsertOrReplaceAsync creates the row on first use and replaces the array afterwards.
            await context.InsertOrReplaceAsync(new DbIssueTypeKeyStatisticEntity {ScanResultId = scanResultId, IssueTypeKeys = issueTypeKeys}, token: cancellationToken);

            await transaction.CommitAsync(cancellationToken);
        }


        /// <summary>
        /// One rules row per project; saving again replaces the project's previous rules.
        /// </summary>
        public Task SavePoliciesRulesAsync(Guid projectId, string rules, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.InsertOrReplaceAsync(new DbPoliciesRulesEntity
            {
                ProjectId = projectId,
                Rules = rules
            }, token: cancellationToken));
        }

        /// <summary>
        /// Null when the project has no rules; more than one row for the project would make
        /// SingleOrDefaultAsync throw.
        /// </summary>
        public Task<string?> GetPoliciesRulesAsync(Guid projectId, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context =>
                context.PoliciesRules
                    .Where(x => x.ProjectId == projectId)
                    .Select(x => x.Rules)
                    .SingleOrDefaultAsync(cancellationToken));
        }


        /// <summary>
        /// Returns every integration setting of the project, converted in memory after loading.
        /// </summary>
        public Task<IReadOnlyCollection<IssueTrackerIntegrationSettings>> GetIssueTrackerIntegrationSettingsCollectionAsync(Guid projectId,
            CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context => (await context
                    .IssueTrackerIntegrationSettings
                    .Where(x => x.ProjectId == projectId)
                    .ToListAsync(cancellationToken))
                .Select(DbIssueTrackerIntegrationSettingsEntity.FromDbConverter)
                .ToList()
                .ToReadOnlyCollection());
        }

        public Task<IssueTrackerIntegrationSettings?> GetIssueTrackerIntegrationSettingsAsync(Guid id, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context => (await context
                    .IssueTrackerIntegrationSettings
                    .SingleOrDefaultAsync(x => x.Id == id, cancellationToken))
                ?.FromDbConverter());
        }

        /// <summary>
        /// A setting with no TriggerId counts as the project default; with several such rows the
        /// first returned by the database wins, as no order is applied.
        /// </summary>
        public Task<IssueTrackerIntegrationSettings?> GetDefaultIssueTrackerIntegrationSettingsAsync(Guid projectId, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context => (await context
                    .IssueTrackerIntegrationSettings
                    .Where(x => x.ProjectId == projectId)
                    .Where(x => x.TriggerId == null)
                    .FirstOrDefaultAsync(cancellationToken))
                ?.FromDbConverter());
        }

        /// <summary>
        /// InsertOrReplaceAsync returns the affected-row count; any positive count is reported as
        /// true.
        /// </summary>
        public Task<bool> AddIssueTrackerIntegrationSettingsAsync(IssueTrackerIntegrationSettings settings, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context => 0 < await context.InsertOrReplaceAsync(DbIssueTrackerIntegrationSettingsEntity.ToDbConverter(settings),
                       token: cancellationToken));
        }

        /// <summary>
        /// False means no row matched the key of the converted settings, so nothing was updated.
        /// </summary>
        public Task<bool> UpdateIssueTrackerIntegrationSettingsAsync(IssueTrackerIntegrationSettings settings, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(async context => 0 < await context.UpdateAsync(DbIssueTrackerIntegrationSettingsEntity.ToDbConverter(settings),
                       token: cancellationToken));
        }

        /// <summary>
        /// Deletes by id without checking the count, so a missing id is silent.
        /// </summary>
        public Task DeleteIssueTrackerIntegrationSettingsAsync(Guid id, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context
                .IssueTrackerIntegrationSettings
                .Where(x => x.Id == id)
                .DeleteAsync(cancellationToken));
        }

        /// <summary>
        /// Looks up parameters owned by a user; access-token-owned rows have their own lookup
        /// below.
        /// </summary>
        public Task<UserReportParametersEntity?> GetReportParametersAsync(Guid userId, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.UserReportParameters
                .Where(x => x.UserId == userId)
                .Select(DbUserReportParametersEntity.FromDbExpression)
                .FirstOrDefaultAsync(cancellationToken));
        }

        public Task<UserReportParametersEntity?> GetAccessTokenReportParametersAsync(Guid accessTokenId, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.UserReportParameters
                .Where(x => x.AccessTokenId == accessTokenId)
                .Select(DbUserReportParametersEntity.FromDbExpression)
                .FirstOrDefaultAsync(cancellationToken));
        }

        /// <summary>
        /// A parameters row belongs to exactly one owner, a user or an access token. The two checks
        /// reject both set and neither set before any database work.
        /// </summary>
        public async Task SaveReportParametersAsync(UserReportParametersEntity entity, CancellationToken cancellationToken = default)
        {
            if (entity.AccessTokenId.HasValue) {
                if (entity.UserId.HasValue) {
                    throw new ArgumentException("AccessTokenId or UserId should be null");
                }
            }

            if (!entity.AccessTokenId.HasValue) {
                if (!entity.UserId.HasValue) {
                    throw new ArgumentException("AccessTokenId or UserId should not be null");
                }
            }

            await using var context = CreateContext();

            // The transaction is disposed in the finally block; if the update or insert throws,
            // the commit is skipped and disposal leaves it uncommitted.
            var transaction = await context.BeginTransactionAsync(cancellationToken);
            try
            {
                // The conditional Where overloads add a filter only when their flag is true, and
                // since exactly one id is set, the update targets only that owner's rows. It sets
                // the six report fields on matching rows and returns how many it changed.
                if (await context.UserReportParameters
                    .Where(entity.UserId.HasValue, x => x.UserId == entity.UserId)
                    .Where(entity.AccessTokenId.HasValue, x => x.AccessTokenId == entity.AccessTokenId)
                    .Set(x => x.FormatType, entity.FormatType)
                    .Set(x => x.IncludeGlossary, entity.IncludeGlossary)
                    .Set(x => x.UseFilters, entity.UseFilters)
                    .Set(x => x.ReportTemplateId, entity.ReportTemplateId)
                    .Set(x => x.SaveAsPath, entity.SaveAsPath)
                    .Set(x => x.IncludeDFD, entity.IncludeDFD)
                    .UpdateAsync(cancellationToken) == 0)
                {
                    // Zero updated rows means the owner has no parameters yet, so a full row is
                    // inserted instead.
                    await context.InsertAsync(DbUserReportParametersEntity.ToDbConverter(entity), token: cancellationToken);
                }
                await transaction.CommitAsync(cancellationToken);
            }
            finally
            {
                await transaction.DisposeAsync();
            }
        }

        /// <summary>
        /// A null projectIds skips the project filter and returns all of the user's settings; an
        /// empty collection matches no rows.
        /// </summary>
        public Task<IReadOnlyCollection<UserProjectSettingsEntity>> GetUserProjectSettingsAsync(Guid userId, IReadOnlyCollection<Guid>? projectIds, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.UserProjectSettings
                .Where(projectIds != null, x => projectIds!.Contains(x.ProjectId))
                .Where(x => x.UserId == userId)
                .Select(DbUserProjectSettingsEntity.FromDbExpression)
                .ToReadOnlyCollectionAsync(cancellationToken));
        }

        /// <summary>
        /// Same as the user lookup above but keyed on the access token; projectIds behaves the same
        /// way.
        /// </summary>
        public Task<IReadOnlyCollection<UserProjectSettingsEntity>> GetAccessTokenProjectSettingsAsync(
            Guid accessTokenId, IReadOnlyCollection<Guid>? projectIds,
            CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(context => context.UserProjectSettings
                .Where(projectIds != null, x => projectIds!.Contains(x.ProjectId))
                .Where(x => x.AccessTokenId == accessTokenId)
                .Select(DbUserProjectSettingsEntity.FromDbExpression)
                .ToReadOnlyCollectionAsync(cancellationToken));
        }

        /// <summary>
        /// Applies the same owner rule as SaveReportParametersAsync; the row is identified by the
        /// project plus its single owner.
        /// </summary>
        public async Task UpsertProjectSettingsAsync(UserProjectSettingsEntity entity, CancellationToken cancellationToken = default)
        {
            if (entity.AccessTokenId.HasValue) {
                if (entity.UserId.HasValue) {
                    throw new ArgumentException("AccessTokenId or UserId should be null");
                }
            }

            if (!entity.AccessTokenId.HasValue) {
                if (!entity.UserId.HasValue) {
                    throw new ArgumentException("AccessTokenId or UserId should not be null");
                }
            }

            await using var context = CreateContext();

            var transaction = await context.BeginTransactionAsync(cancellationToken);
            try
            {
                // Only IsPinned is updated on an existing row; when no row matched for this
                // project and owner, the next step inserts the whole entity.
                if (await context.UserProjectSettings
                    .Where(x => x.ProjectId == entity.ProjectId)
                    .Where(entity.UserId.HasValue, x => x.UserId == entity.UserId)
                    .Where(entity.AccessTokenId.HasValue, x => x.AccessTokenId == entity.AccessTokenId)
                    .Set(x => x.IsPinned, entity.IsPinned)
                    .UpdateAsync(cancellationToken) == 0)
                {
                    await context.InsertAsync(DbUserProjectSettingsEntity.ToDbConverter(entity), token: cancellationToken);
                }
                await transaction.CommitAsync(cancellationToken);
            }
            finally
            {
                await transaction.DisposeAsync();
            }
        }
    }
}

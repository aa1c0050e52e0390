/*
 * Reads and writes report templates in the ReportTemplates table, converting rows to
 * ReportTemplate with DbReportTemplateEntity.FromDbExpression and back with ToDbConverter. Almost
 * every method hands one query to the inherited UsingContextAsync, so each call opens its own
 * context and disposes it once the query finishes. SaveReportTemplatesAsync is the only method
 * that runs several writes in one context and one transaction. Lookups return null when nothing
 * matches, and the delete methods differ only in whether the affected row count is turned into a
 * bool.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Utilities.Common;
using LinqToDB;
using Messages.DataContracts;
using Microsoft.Extensions.Logging;
using Repository.Sql.DbModel;

namespace Repository.Sql
{
    internal sealed class ReportRepositoryImpl : RepositoryImpl
    {
        #region Constructors
        public ReportRepositoryImpl(ILogger logger, DbContextFactory contextFactory)
            : base(logger, contextFactory)
        { }
        #endregion Constructors

        #region Public methods
        #region Public methods - Get
        public Task<IReadOnlyCollection<ReportTemplate>> GetReportTemplatesAsync(
            CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(
                context => context.ReportTemplates.Select(DbReportTemplateEntity.FromDbExpression).ToReadOnlyCollectionAsync(cancellationToken)
            );
        }

        public Task<IReadOnlyCollection<ReportTemplate>> GetTemplatesExcludeByTypesAsync(
            IReadOnlyCollection<ReportType> types,
            CancellationToken cancellationToken = default)
        {
            // Passes types != null as a condition next to a predicate that keeps templates whose
            // Type is in types; with a non-null list this includes the listed types rather than
            // leaving them out.
            return UsingContextAsync(
                context => context.ReportTemplates
                    .Where(types != null, x => types.Contains(x.Type))
                    .Select(DbReportTemplateEntity.FromDbExpression)
                    .ToReadOnlyCollectionAsync(cancellationToken)
            );
        }

        public Task<ReportTemplate> GetTemplateAsync(Guid id, CancellationToken cancellationToken = default)
        {
            // SingleOrDefaultAsync returns null when no row has this Id and throws if more than
            // one does.
            return UsingContextAsync(
                context => context.ReportTemplates
                    .Where(x => x.Id == id)
                    .Select(DbReportTemplateEntity.FromDbExpression)
                    .SingleOrDefaultAsync(cancellationToken)
            );
        }

        public Task<ReportTemplate> GetTemplateAsync(string name, CancellationToken cancellationToken = default)
        {
            // Name matching here is a plain equality in the query, unlike the lowered comparison
            // in IsTemplateExistsExcludeIdAsync, and with duplicate names the query sets no order,
            // so which row FirstOrDefaultAsync returns is not fixed.
            return UsingContextAsync(
                context => context.ReportTemplates
                    .Where(x => x.Name == name)
                    .Select(DbReportTemplateEntity.FromDbExpression)
                    .FirstOrDefaultAsync(cancellationToken)
            );
        }

        public Task<ReportTemplate> GetSystemTemplateAsync(ReportType reportType, CancellationToken cancellationToken = default)
        {
            // Only read-only templates of the requested type qualify; if several match, the first
            // row the database returns is used.
            return UsingContextAsync(
                context => context.ReportTemplates
                    .Where(x => x.Type == reportType)
                    .Where(x => x.IsReadOnly)
                    .Select(DbReportTemplateEntity.FromDbExpression)
                    .FirstOrDefaultAsync(cancellationToken)
            );
        }
        #endregion Public methods - Get

        #region Public methods - Insert and modify 
        public Task UpsertReportTemplateAsync(ReportTemplate template, CancellationToken cancellationToken = default)
        {
            // InsertOrReplaceAsync writes a new row or overwrites the existing one matched by the
            // entity's key.
            return UsingContextAsync(
                context => context.InsertOrReplaceAsync(DbReportTemplateEntity.ToDbConverter(template), token: cancellationToken)
            );
        }

        public Task InsertAsync(ReportTemplate template, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(
                context => context.InsertAsync(DbReportTemplateEntity.ToDbConverter(template), token: cancellationToken)
            );
        }

        public Task UpdateAsync(ReportTemplate template, CancellationToken cancellationToken = default)
        {
            return UsingContextAsync(
                context => context.UpdateAsync(DbReportTemplateEntity.ToDbConverter(template), token: cancellationToken)
            );
        }

        public Task DeleteTemplateAsync(Guid id, CancellationToken cancellationToken = default)
        {
            // Returns the row count as a plain Task; DeleteReportTemplateAsync is the variant that
            // reports whether anything was removed.
            return UsingContextAsync(
                context => context.ReportTemplates
                    .Where(x => x.Id == id)
                    .DeleteAsync(cancellationToken)
            );
        }

        public async Task SaveReportTemplatesAsync(
            IReadOnlyCollection<ReportTemplate> templates,
            CancellationToken cancellationToken = default)
        {
            await using var context = CreateContext();
            // The transaction is declared after the context, so it is disposed first and the
            // context stays open until the transaction is done.
            await using var transaction = await context.BeginTransactionAsync(cancellationToken);
            
            var dbTemplates = templates.Select(DbReportTemplateEntity.ToDbConverter);
            // If any write throws, CommitAsync is never reached and none of this batch's rows are
            // committed; an empty collection just commits an empty transaction.
            foreach (var template in dbTemplates)
                await context.InsertOrReplaceAsync(template, token: cancellationToken);

            await transaction.CommitAsync(cancellationToken);
        }

        public Task<bool> DeleteReportTemplateAsync(Guid templateId, CancellationToken cancellationToken = default)
        {
            // True when at least one row was deleted; for example, an unknown id deletes 0 rows
            // and returns false.
            return UsingContextAsync(
                async context => await context.ReportTemplates
                    .Where(x => x.Id == templateId)
                    .DeleteAsync(cancellationToken) > 0
            );
        }
        #endregion Public methods - Insert and modify 

        #region Public methods - Others
        public Task<bool> IsTemplateExistsExcludeIdAsync(Guid id, string name, CancellationToken cancellationToken = default)
        {
            // Lowercases both sides, so a stored "Monthly" with Id A makes name "monthly" return
            // true for id B but false for id A itself.
            return UsingContextAsync(
                context => context.ReportTemplates
                    .Where(x => LinqToDB.Sql.Lower(x.Name) == name.ToLower())
                    .Where(x => x.Id != id)
                    .AnyAsync(cancellationToken)
            );
        }
        #endregion Public methods - Others
        #endregion Public methods
    }
}

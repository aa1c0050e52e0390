/*
 * Stores and reads scan settings rows through LinqToDB. Most public methods pass one query or
 * statement as a lambda to the base class's UsingContextAsync, which supplies the Context. Each
 * update selects the row with ById, chains Set calls and ends with UpdateAsync. The affected-row
 * count is discarded, so an unknown id changes nothing and raises no error. The orphan cleanup
 * instead opens its own context and uses it for both a query and a delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LinqToDB;
using LinqToDB.Data;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Microsoft.Extensions.Logging;
using Repository.Sql.DbModel;
using Utilities.Common.Extensions;

using static Repository.Sql.Queries;

namespace Repository.Sql
{
    internal sealed class ScanSettingsRepositoryImpl: RepositoryImpl
    {
        public ScanSettingsRepositoryImpl(ILogger logger, DbContextFactory contextFactory):
            base(logger, contextFactory)
        {}

        public Task AddScanSettingsAsync(IScanSettings scanSettings, CancellationToken token = default) =>
            UsingContextAsync(context => context.InsertAsync(DbSettingsEntity.ToDbConverter(scanSettings),
                                                             token: token));
        public Task DeleteScanSettingsAsync(Guid scanSettingsId, CancellationToken token = default) =>
            UsingContextAsync(context => context.Settings.ById(scanSettingsId).DeleteAsync(token));

        public Task UpdateScanSettingsAsync(IScanSettings scanSettings, CancellationToken token = default) =>
            UsingContextAsync(context => context.Settings.ById(scanSettings.Id).Set(scanSettings).UpdateAsync(token));

        /// <summary>
        /// Works like the plain update but also stamps SourceChangingDate with the database
        /// server's current UTC timestamp. That value is computed in SQL, not read from the
        /// application clock.
        /// </summary>
        public Task UpdateScanSettingsWithSourcesChangingDateAsync(IScanSettings scanSettings,
                                                                   CancellationToken token = default) =>
            UsingContextAsync(context => context.Settings.ById(scanSettings.Id)
                                                .Set(scanSettings)
                                                .Set(static x => x.SourceChangingDate, static () => LinqToDB.Sql.CurrentTimestampUtc)
                                                .UpdateAsync(token));

        public Task<IScanSettings?> GetScanSettingsAsync(Guid scanSettingsId, CancellationToken token = default) =>
            UsingContextAsync(async context =>
            {
                // SingleOrDefaultAsync yields null when no row has this id, and the
                // null-conditional call then returns null instead of converting.
                DbSettingsEntity? settingsEntity = await context.Settings.ById(scanSettingsId).SingleOrDefaultAsync(token);
                return settingsEntity?.FromDbConverter();
            });

        public Task<IReadOnlyCollection<IScanSettings>> GetScanSettingsAsync(IReadOnlyCollection<Guid> scanSettingsIds,
                                                                             CancellationToken token) =>
            UsingContextAsync(async context =>
            {
                // Ids that match no row are simply absent, so the result can hold fewer items than
                // scanSettingsIds.
                List<DbSettingsEntity> dbSettingsEntities = 
                    await context.Settings.ByIds(scanSettingsIds).ToListAsync(token);

                return dbSettingsEntities.Select(DbSettingsEntity.FromDbConverter)
                                         .ToList()
                                         .ToReadOnlyCollection();
            });

        /// <summary>
        /// A null ChangingDate is turned into default(DateTime) inside the query, and a missing row
        /// also yields default from SingleOrDefaultAsync. Callers therefore get DateTime.MinValue
        /// in both cases and cannot tell them apart.
        /// </summary>
        public Task<DateTime> GetScanSettingsChangingDateAsync(Guid scanSettingsId,
                                                               CancellationToken token = default) =>
            UsingContextAsync(context => context.Settings.ById(scanSettingsId)
                                                         .Select(static x => x.ChangingDate ?? default)
                                                         .SingleOrDefaultAsync(token));

        public Task UpdateUsingSastRulesAsync(Guid scanSettingsId, Boolean useSastRules, CancellationToken token = default) =>
            UsingContextAsync(context => context.Settings.ById(scanSettingsId)
                                                .Set(static x => x.UseSastRules, useSastRules)
                                                .UpdateAsync(token));

        /// <summary>
        /// ScanAppType is written together with the YARA flag in the same UPDATE statement.
        /// </summary>
        public Task UpdateUsingYaraRulesAsync(Guid scanSettingsId,
                                              Boolean   useYaraRules,
                                              ScanAppType scanAppType, 
                                              CancellationToken token = default) =>
            UsingContextAsync(context => context.Settings.ById(scanSettingsId)
                                                .Set(static x => x.UseCustomYaraRules, useYaraRules)
                                                .Set(static x => x.ScanAppType, scanAppType)
                                                .UpdateAsync(token));

        /// <summary>
        /// Deletes all orphaned Scan settings, that is, settings not associated with any project or scan result.
        /// </summary>
        public async Task DeleteOrphanedScanSettingsAsync(CancellationToken cancellationToken = default)
        {
            // The context is disposed when the method exits, after both the select and the delete
            // have run on it.
            await using Context context = CreateContext();

            // The first left join keeps only settings with no matching project, because y is null
            // there. The second removes any that a scan result references. Example: A is used by a
            // project, B only by a scan result, C by neither; only C's id is collected.
            List<Guid> orphanedScanSettingsIds =
                await context.Settings.LeftJoin(context.Projects,
                                                static (x, y) => x.Id == y.SettingsId,
                                                static (x, y) => new {x, y})
                             .Where(static z => z.y == null)
                             .Select(static z => z.x)
                             .LeftJoin(context.ScanResults,
                                       static (x, y) => x.Id == y.SettingsId,
                                       static (x, y) => new {x, y})
                             .Where(static z => z.y == null)
                             .Select(static z => z.x.Id)
                             .ToListAsync(cancellationToken);

            // Skips the DELETE statement entirely when nothing is orphaned.
            if(orphanedScanSettingsIds.Any())
            {
                // Deletion runs as a separate statement, filtered by the ids collected above.
                await context.Settings.ByIds(orphanedScanSettingsIds).DeleteAsync(cancellationToken);
            }
        }
    }
}

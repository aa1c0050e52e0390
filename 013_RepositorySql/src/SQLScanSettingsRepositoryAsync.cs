/*
 * Exposes scan-settings storage through IScanSettingsRepositoryAsync by forwarding each call, with
 * its cancellation token, to one ScanSettingsRepositoryImpl that the constructor builds from the
 * given logger and context factory. No method adds logic, awaits or catches. Each returns the
 * implementation's task directly, so its results and exceptions reach the caller unchanged.
 */
using System;
using Repository.Common;
using Messages.DataContracts;
using System.Threading;
using System.Threading.Tasks;
using Messages.DataContracts.Enums;
using Microsoft.Extensions.Logging;
using System.Data.Common;
using System.Collections.Generic;
using AI.Mailing.Repository.Contracts;
using System.Linq.Expressions;

namespace Repository.Sql
{
    /// <summary>
    /// Its only state is the implementation instance, so the behaviour of every member is decided
    /// by ScanSettingsRepositoryImpl.
    /// </summary>
    public class SqlScanSettingsRepositoryAsync : IScanSettingsRepositoryAsync
    {
        private readonly ScanSettingsRepositoryImpl _settingsImpl;
        
        public SqlScanSettingsRepositoryAsync(
            ILogger logger,
            DbContextFactory contextFactory
        )
        {
            // Each repository instance creates its own implementation object, and the logger and
            // context factory are passed on without checks.
            _settingsImpl = new ScanSettingsRepositoryImpl(logger, contextFactory);
        }
        
        public Task UpdateUsingSastRulesAsync(Guid scanSettingsId, bool useSastRules, CancellationToken token)
        {
            return _settingsImpl.UpdateUsingSastRulesAsync(scanSettingsId, useSastRules, token);
        }

        /// <summary>
        /// The app type is handed on alongside the flag, and the implementation decides how it
        /// narrows the update.
        /// </summary>
        public Task UpdateUsingYaraRulesAsync(
            Guid scanSettingsId,
            bool useYaraRules,
            ScanAppType scanAppType,
            CancellationToken token
        )
        {
            return _settingsImpl.UpdateUsingYaraRulesAsync(scanSettingsId, useYaraRules, scanAppType, token);
        }

        public Task UpdateScanSettingsAsync(IScanSettings scanSettings, CancellationToken token) =>
            _settingsImpl.UpdateScanSettingsAsync(scanSettings, token);

        public Task UpdateScanSettingsWithSourcesChangingDateAsync(
            IScanSettings scanSettings, 
            CancellationToken token
        ) => _settingsImpl.UpdateScanSettingsWithSourcesChangingDateAsync(scanSettings, token);

        public Task AddScanSettingsAsync(IScanSettings scanSettings, CancellationToken token) =>
            _settingsImpl.AddScanSettingsAsync(scanSettings, token);

        /// <summary>
        /// This overload takes one id and yields one settings object. The overload below takes a
        /// collection of ids and yields a read-only collection.
        /// </summary>
        public Task<IScanSettings> GetScanSettingsAsync(Guid scanSettingsId, CancellationToken token) =>
            _settingsImpl.GetScanSettingsAsync(scanSettingsId, token);

        public Task<DateTime> GetScanSettingsChangingDateAsync(Guid scanSettingsId, CancellationToken token) =>
            _settingsImpl.GetScanSettingsChangingDateAsync(scanSettingsId, token);

        public Task<IReadOnlyCollection<IScanSettings>> GetScanSettingsAsync(
            IReadOnlyCollection<Guid> scanSettingsIds, CancellationToken token
        ) => _settingsImpl.GetScanSettingsAsync(scanSettingsIds, token);

        public Task DeleteScanSettingsAsync(Guid scanSettingsId, CancellationToken token) =>
            _settingsImpl.DeleteScanSettingsAsync(scanSettingsId, token);

        /// <summary>
        /// No id is given here, so the implementation alone chooses which settings rows count as
        /// orphaned and are deleted.
        /// </summary>
        public Task DeleteOrphanedScanSettingsAsync(CancellationToken cancellationToken) =>
            _settingsImpl.DeleteOrphanedScanSettingsAsync(cancellationToken);
    }
}

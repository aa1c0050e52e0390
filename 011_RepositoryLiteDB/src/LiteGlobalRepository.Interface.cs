/*
 * Adds to LiteGlobalRepository the PM rule, global scan settings, sources settings and assistant
 * tips members. They work over its LiteDB files through its GetConnection, GetCollection,
 * file-path and password members. Each method opens its own connection and disposes it on return.
 * Reads of the patterns file check first that it exists and return an empty list or null when it
 * does not, while the writes open it regardless.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Messages.DataContracts;
using Messages.DataContracts.GlobalSettings;
using Messages.DataContracts.SourcesSettings;
using Repository.Common;
using Repository.LiteDB.Entities;
using Repository.LiteDB.Helpers;

namespace Repository.LiteDB
{
    /// <summary>
    /// The IGlobalRepository members the first version of this class lacks, over the same files:
    /// PM rules beside the PM patterns, the global scan settings and the sources settings in the
    /// settings file, the assistant tips in their own file. The store keeps no branches, so a
    /// branch lookup finds nothing.
    /// </summary>
    public partial class LiteGlobalRepository
    {
        /// <summary>
        /// The tips file sits in the repository folder next to the other files, and each storage
        /// made by GetAssistantTipsStorage opens it with the repository's password.
        /// </summary>
        private string _tipsDB => Path.Combine(_repositoryFolder, "tips");

        public void SaveGlobalScanSettings(GlobalScanSettings settings)
        {
            using var settingsDb = GetConnection(_settingsDB);
            var collection = GetCollection<GlobalScanSettingsEntity>(settingsDb);

            // One record only: the saved settings replace whatever was there.
            using var transaction = settingsDb.BeginTransaction();
            // Delete and insert share one transaction: if Insert throws, disposing the uncommitted
            // transaction rolls back and the old settings stay.
            collection.DeleteAll();
            // FromObject makes a fresh Guid each time, so the record Id changes on every save.
            collection.Insert(GlobalScanSettingsEntity.FromObject(settings));
            transaction.Commit();
        }

        public GlobalScanSettings GetGlobalScanSettings()
        {
            using var settingsDb = GetConnection(_settingsDB);
            // With more than one record, the last one found wins; with none, the result is null.
            return GetCollection<GlobalScanSettingsEntity>(settingsDb).FindAll()
                .Select(p => p.ToObject())
                .LastOrDefault();
        }

        public IReadOnlyCollection<PmRule> GetPmRules()
        {
            if (!File.Exists(_patternsDB))
            {
                return Array.Empty<PmRule>();
            }

            using var patternDb = GetConnection(_patternsDB);
            return GetCollection<PmRuleEntity>(patternDb).FindAll()
                .Select(p => p.ToObject())
                .ToList();
        }

        public PmRule GetPmRule(string id)
        {
            if (!File.Exists(_patternsDB))
            {
                return null;
            }

            using var patternDb = GetConnection(_patternsDB);
            return GetCollection<PmRuleEntity>(patternDb).FindById(id)?.ToObject();
        }

        public void AddPmRule(PmRule pattern)
        {
            using var patternsDb = GetConnection(_patternsDB);
            // LiteDB rejects an id already stored, so replacing a rule takes UpdatePmRule or a
            // delete first.
            GetCollection<PmRuleEntity>(patternsDb).Insert(PmRuleEntity.FromObject(pattern));
        }

        public void DeletePmRule(PmRule pattern)
        {
            DeletePmRule(pattern.Id);
        }

        public void DeletePmRule(string patternKey)
        {
            if (File.Exists(_patternsDB))
            {
                using var patternDb = GetConnection(_patternsDB);
                // Deleting an id that is not stored changes nothing.
                GetCollection<PmRuleEntity>(patternDb).Delete(patternKey);
            }
        }

        public void UpdatePmRule(PmRule pattern)
        {
            using var patternDb = GetConnection(_patternsDB);
            // LiteDB's Update writes nothing for an unknown id and returns false, and that result
            // is not passed on.
            GetCollection<PmRuleEntity>(patternDb).Update(PmRuleEntity.FromObject(pattern));
        }

        public SourcesSettings GetSourcesSettings(Guid sourcesSettingsId)
        {
            using var settingsDb = GetConnection(_settingsDB);
            return GetCollection<SourcesSettingsEntity>(settingsDb).FindById(sourcesSettingsId)?.ToObject();
        }

        public byte[] GetSourcesSettingsRawData(Guid sourcesSettingsId)
        {
            using var settingsDb = GetConnection(_settingsDB);
            // Returns the stored bytes without deserializing them; a missing record gives null.
            return GetCollection<SourcesSettingsEntity>(settingsDb).FindById(sourcesSettingsId)?.Data;
        }

        public void UpdateSourcesSettings(SourcesSettings sourcesSettings)
        {
            using var settingsDb = GetConnection(_settingsDB);
            // Upsert by the settings' Id either inserts new settings or replaces the stored ones.
            GetCollection<SourcesSettingsEntity>(settingsDb).Upsert(SourcesSettingsEntity.FromObject(sourcesSettings));
        }

        public SourcesSettings GetBranchSourcesSettings(Guid branchId)
        {
            return null;
        }

        public IReadOnlyDictionary<Guid, IEnumerable<IssueBase>> GetBranchesWithIssuesToSync(Guid projectId, Guid branchId, IEnumerable<string> hashes)
        {
            return new Dictionary<Guid, IEnumerable<IssueBase>>();
        }

        public IAssistantTipsStorage GetAssistantTipsStorage(Guid branchId)
        {
            // Each call returns a new storage bound to the branch; the tips file is opened only
            // when one of its methods runs.
            return new LiteAssistantTipsStorage(_tipsDB, _password, branchId);
        }
    }
}

/*
 * Adds project-repository operations over the LiteDB project file. Each method that queries a
 * collection itself first checks _disposed, then holds the lock on DataBase for the whole read or
 * write, so calls from different threads run one at a time. After disposal, writers return without
 * doing anything, DeleteDisposableProjectInfo returns false and readers throw
 * ObjectDisposedException. The replace operations delete and insert inside one transaction.
 * UpdateStatusOfIssues and GetIssueByHash build on GetIssues, GetLastScanResult and UpdateIssues
 * instead of querying collections directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteDB;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Messages.DataContracts.ScanSettings;
using Messages.Enterprise;
using Repository.Common.Entities;
using Repository.LiteDB.Entities;
using Repository.LiteDB.Helpers;

namespace Repository.LiteDB
{
    /// <summary>
    /// The IProjectRepository members the first version of this class lacks, over the same project
    /// file and with the same locking and disposal checks.
    /// </summary>
    public sealed partial class LiteProjectRepository
    {
        /// <summary>
        /// Reads the project, stamps LastSyncDate and writes the whole record back; an unknown
        /// projectId or a disposed repository leaves the file unchanged.
        /// </summary>
        public void UpdateProjectLastSyncDate(Guid projectId)
        {
            if (_disposed == 0)
            {
                lock (DataBase)
                {
                    var collection = GetCollection<ProjectEntity>();

                    var project = collection.FindById(projectId)?.ToObject();
                    if (project != null)
                    {
                        project.LastSyncDate = DateTime.Now.ToUniversalTime();
                        // Update writes the round-tripped object back in full, so every other
                        // field keeps the value just read.
                        collection.Update(ProjectEntity.FromObject(project));
                    }
                }
            }
        }

        /// <summary>
        /// One map per local project: a new map replaces the stored one.
        /// </summary>
        public void UpsertLocalToAieProjectsMap(Guid localProjectId, Guid aieProjectId,
            StatusesSynchronizationType synchronizationType, bool shouldSyncStatuses)
        {
            if (_disposed == 0)
            {
                lock (DataBase)
                {
                    var collection = GetCollection<LocalToAieProjectsMapEntityBase>();

                    using var transaction = DataBase.BeginTransaction();
                    // Removing every map of the local project before the single insert leaves
                    // exactly one map for it after the commit, even if earlier data held several.
                    collection.DeleteMany(Query.EQ(nameof(LocalToAieProjectsMapEntityBase.LocalProjectId), localProjectId));
                    collection.Insert(new LocalToAieProjectsMapEntityBase
                    {
                        LocalProjectId = localProjectId,
                        AieProjectId = aieProjectId,
                        MappedDateTime = DateTimeOffset.UtcNow,
                        SynchronizationType = synchronizationType,
                        ShouldSynchronizeStatuses = shouldSyncStatuses
                    });
                    // The commit comes only after the insert, so the delete and the insert reach
                    // the file together.
                    transaction.Commit();
                }
            }
        }

        public void DeleteLocalToAieProjectsMap(Guid localProjectId)
        {
            if (_disposed == 0)
            {
                lock (DataBase)
                {
                    // Deletes every map of the local project; with none stored it changes nothing.
                    GetCollection<LocalToAieProjectsMapEntityBase>()
                        .DeleteMany(Query.EQ(nameof(LocalToAieProjectsMapEntityBase.LocalProjectId), localProjectId));
                }
            }
        }

        public LocalToAieProjectsMap GetLocalToAieProjectsMap(Guid localProjectId)
        {
            // Unlike the writers above, readers refuse to run after disposal rather than returning
            // an empty result.
            if (_disposed != 0)
            {
                throw new ObjectDisposedException(nameof(DataBase));
            }

            lock (DataBase)
            {
                // FindOne returns the first match; UpsertLocalToAieProjectsMap keeps at most one
                // map per local project.
                var entity = GetCollection<LocalToAieProjectsMapEntityBase>()
                    .FindOne(Query.EQ(nameof(LocalToAieProjectsMapEntityBase.LocalProjectId), localProjectId));

                // A local project that was never mapped, or whose map was deleted, yields null.
                return entity == null
                    ? null
                    : new LocalToAieProjectsMap
                    {
                        LocalProjectId = entity.LocalProjectId,
                        AieProjectId = entity.AieProjectId,
                        MappedDateTime = entity.MappedDateTime,
                        SynchronizationType = entity.SynchronizationType,
                        ShouldSynchronizeStatuses = entity.ShouldSynchronizeStatuses
                    };
            }
        }

        public IReadOnlyCollection<ScanSettings> GetScanSettings(IReadOnlyCollection<Guid> scanSettingsIds)
        {
            if (_disposed != 0)
            {
                throw new ObjectDisposedException(nameof(DataBase));
            }

            lock (DataBase)
            {
                // Ids are cast to BsonValue for Query.In on the _id key. An id with no stored
                // settings adds nothing, so the result can be shorter than scanSettingsIds.
                return GetCollection<SettingsEntity>()
                    .Find(Query.In("_id", scanSettingsIds.Select(x => (BsonValue)x)))
                    .Select(x => x.ToObject())
                    .ToArray();
            }
        }

        /// <summary>
        /// Sets the approval state of the issues with the given hashes among the issues that the
        /// scan result shows (its chain, as GetIssues reads it).
        /// </summary>
        public void UpdateStatusOfIssues(Guid scanResultId, IEnumerable<string> issueHashes, IssueApprovalState state)
        {
            // The set makes each lookup constant time and merges repeated hashes; hashes matching
            // no issue are simply ignored.
            var hashes = issueHashes.ToHashSet();
            // ToArray fixes the matched objects, so the same instances are changed below and then
            // handed to UpdateIssues; this method takes no lock of its own.
            var issues = GetIssues(scanResultId).Where(p => hashes.Contains(p.Id)).ToArray();
            foreach (var issue in issues)
            {
                issue.ApprovalState = state;
            }

            UpdateIssues(issues);
        }

        /// <summary>
        /// Every issue of every scan result of the project, of one class when type is given.
        /// </summary>
        public IReadOnlyCollection<IssueBase> GetProjectIssues(Guid projectId, IssueType? type = null)
        {
            if (_disposed != 0)
            {
                throw new ObjectDisposedException(nameof(DataBase));
            }

            lock (DataBase)
            {
                // Step one collects the ids of all the project's scan results, as BsonValue for
                // the Query.In that follows.
                var scanResultIds = GetCollection<ScanResultEntity>()
                    .Find(Query.EQ("ProjectId", projectId))
                    .Select(x => (BsonValue)x.Id)
                    .ToArray();

                // A project without scan results gives an empty id list here.
                var query = Query.In("ScanResultId", scanResultIds);
                if (type.HasValue)
                {
                    // IssueType is compared as the enum's name string, so the stored field must
                    // hold names, not numbers.
                    query = Query.And(query, Query.EQ("IssueType", type.Value.ToString()));
                }

                return GetCollection<IssueEntity>()
                    .Find(query)
                    .Select(p => p.ToObject())
                    .ToArray();
            }
        }

        /// <summary>
        /// The issue with this hash among the issues the last scan result shows; null when there
        /// is none.
        /// </summary>
        public IssueBase GetIssueByHash(string hash)
        {
            // With no scan result stored there is nothing to search, and the method returns null.
            var lastScanResult = GetLastScanResult();
            return lastScanResult == null
                ? null
                : GetIssues(lastScanResult.Id).FirstOrDefault(p => p.Id == hash);
        }

        /// <summary>
        /// Every record is read; each Hash is returned under the tuple name Sequence, paired with
        /// its Id.
        /// </summary>
        public IReadOnlyCollection<(int Id, string Sequence)> GetHashSequences()
        {
            if (_disposed != 0)
            {
                throw new ObjectDisposedException(nameof(DataBase));
            }

            lock (DataBase)
            {
                return GetCollection<HashSequenceEntity>()
                    .FindAll()
                    .Select(x => (x.Id, x.Hash))
                    .ToArray();
            }
        }

        public IReadOnlyCollection<IssueStatistic> GetIssueStatistic(Guid scanResultId)
        {
            if (_disposed != 0)
            {
                throw new ObjectDisposedException(nameof(DataBase));
            }

            lock (DataBase)
            {
                return GetCollection<IssueStatisticEntity>()
                    .Find(Query.EQ("ScanResultId", scanResultId))
                    .Select(x => x.ToObject())
                    .ToArray();
            }
        }

        /// <summary>
        /// The project keeps one record: a new one replaces it.
        /// </summary>
        public void InsertOrReplaceDisposableProjectInfo(DisposableProjectInfo model)
        {
            if (_disposed == 0)
            {
                lock (DataBase)
                {
                    var collection = GetCollection<DisposableProjectInfo>();

                    using var transaction = DataBase.BeginTransaction();
                    // DeleteAll clears the whole collection, so after the commit the one stored
                    // record is model.
                    collection.DeleteAll();
                    collection.Insert(model);
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// True only when at least one record was removed; false when none was stored or the
        /// repository is disposed, and in neither case does it throw.
        /// </summary>
        public bool DeleteDisposableProjectInfo()
        {
            if (_disposed != 0)
            {
                return false;
            }

            lock (DataBase)
            {
                return GetCollection<DisposableProjectInfo>().DeleteAll() > 0;
            }
        }

        public DisposableProjectInfo GetDisposableProjectInfo()
        {
            if (_disposed != 0)
            {
                throw new ObjectDisposedException(nameof(DataBase));
            }

            lock (DataBase)
            {
                // Null when no record is stored; with the replace above there is at most one.
                return GetCollection<DisposableProjectInfo>().FindAll().FirstOrDefault();
            }
        }
    }
}

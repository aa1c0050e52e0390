/*
 * Reads and writes one branch's assistant tips and statistics in a LiteDB file. Every public
 * method opens a new connection with the path and password given at construction and disposes it
 * on return, so only the branch id carries over between calls. Each collection is named after its
 * entity type. Tip reads go through FindTips, which keeps only this branch's rows, and writes
 * stamp the branch id through AssistantTipEntity.FromObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiteDB;
using Messages.DataContracts.AssistantTips;
using Repository.Common;
using Repository.LiteDB.Entities;

namespace Repository.LiteDB
{
    /// <summary>
    /// The assistant tips of one branch, kept in the store's "tips" file beside the other global
    /// files. Each call opens the file, as LiteGlobalRepository does.
    /// </summary>
    public sealed class LiteAssistantTipsStorage : IAssistantTipsStorage
    {
        private readonly string _databasePath;
        private readonly string _password;
        private readonly Guid _branchId;

        public LiteAssistantTipsStorage(string databasePath, string password, Guid branchId)
        {
            _databasePath = databasePath;
            _password = password;
            _branchId = branchId;
        }

        public IReadOnlyCollection<AssistantTip> GetAssistantTips()
        {
            using var database = GetConnection();
            return FindTips(database).Select(p => p.ToObject()).ToArray();
        }

        public IReadOnlyCollection<AssistantTip> GetAssistantTipsWithIssue(IEnumerable<string> issueHashes)
        {
            // The set gives fast lookups; the filter then runs in memory over the branch's tips.
            var hashes = issueHashes.ToHashSet();
            using var database = GetConnection();
            return FindTips(database)
                .Where(p => p.Issues.Any(issue => hashes.Contains(issue.IssueHash)))
                .Select(p => p.ToObject())
                .ToArray();
        }

        public void AddAssistantTips(IReadOnlyCollection<AssistantTip> tips)
        {
            using var database = GetConnection();
            // InsertBulk only adds rows, so a tip Id already stored raises LiteDB's duplicate-key
            // error, unlike the upsert below.
            GetTips(database).InsertBulk(tips.Select(p => AssistantTipEntity.FromObject(p, _branchId)));
        }

        public void UpsertAssistantTips(IReadOnlyCollection<AssistantTip> tips)
        {
            using var database = GetConnection();
            GetTips(database).Upsert(tips.Select(p => AssistantTipEntity.FromObject(p, _branchId)));
        }

        public void RemoveTip(AssistantTipType type)
        {
            using var database = GetConnection();
            // Removes every tip of the given type, but only within this branch.
            GetTips(database).DeleteMany(p => p.BranchId == _branchId && p.Type == type);
        }

        /// <summary>
        /// Returns how many tip issues took the new status.
        /// </summary>
        public int UpdateIssueTipStatuses(AssistantTipIssueStatus state, IReadOnlyCollection<string> issueHashes)
        {
            using var database = GetConnection();
            var collection = GetTips(database);
            var count = 0;
            // ToArray reads all rows before any Update, so the collection is not written while it
            // is being enumerated.
            foreach (var tip in FindTips(database).ToArray())
            {
                // Example: a tip with issues A, B and C and hashes {B, C, D} gets B and C set and
                // adds 2 to the count, even if they already had that status.
                var issues = tip.Issues.Where(p => issueHashes.Contains(p.IssueHash)).ToArray();
                foreach (var issue in issues)
                {
                    issue.Status = state;
                }

                // Tips with no matching issue are not written back.
                if (issues.Length > 0)
                {
                    collection.Update(tip);
                    count += issues.Length;
                }
            }

            return count;
        }

        /// <summary>
        /// Returns 1 when the branch holds the tip, 0 otherwise.
        /// </summary>
        public int UpdateAssistantTipState(Guid tipId, AssistantTipState state)
        {
            using var database = GetConnection();
            var collection = GetTips(database);
            var tip = collection.FindById(tipId);
            // FindById is not scoped to the branch, so this check leaves another branch's tip
            // untouched.
            if (tip == null || tip.BranchId != _branchId)
            {
                return 0;
            }

            tip.State = state;
            return collection.Update(tip) ? 1 : 0;
        }

        public AssistantStatistics GetAssistantStatistics()
        {
            using var database = GetConnection();
            // A branch with no statistics row gives null.
            return database.GetCollection<AssistantStatisticsEntity>(nameof(AssistantStatisticsEntity)).FindById(_branchId)?.ToObject();
        }

        public void UpsertAssistantStatistics(AssistantStatistics statistics)
        {
            using var database = GetConnection();
            database.GetCollection<AssistantStatisticsEntity>(nameof(AssistantStatisticsEntity))
                .Upsert(AssistantStatisticsEntity.FromObject(statistics, _branchId));
        }

        private IEnumerable<AssistantTipEntity> FindTips(LiteDatabase database)
        {
            return GetTips(database).Find(p => p.BranchId == _branchId);
        }

        private static ILiteCollection<AssistantTipEntity> GetTips(LiteDatabase database)
        {
            return database.GetCollection<AssistantTipEntity>(nameof(AssistantTipEntity));
        }

        private LiteDatabase GetConnection()
        {
            // LiteDB creates the file if it is not there yet.
            return new LiteDatabase($"filename={_databasePath};password={_password}");
        }
    }
}

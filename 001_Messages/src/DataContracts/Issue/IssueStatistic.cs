/*
 * Counts issues for one scan result, grouped by issue class, type string, level, approval state
 * and suppression flag. Class, type and level are fixed at construction, while state, suppression
 * and Count stay settable. Equals and GetHashCode use the six grouping fields but not Id or Count,
 * so an entry is matched by its group, whatever its tally.
 */
using System;
using AI.Domain.Issue;
using MessagePack;
using Messages.DataContracts.Common;
using Messages.DataContracts.Enums;

namespace Messages.DataContracts.Issue
{
    [MessagePackObject]
    public sealed class IssueStatistic : DeltaBase
    {
        public IssueStatistic(Guid id, Guid scanResultId, IssueType issueType, string type, IssueLevel level)
            : this(scanResultId, issueType, type, level)
        {
            // Chains to the grouping constructor, then sets Id, which that constructor leaves
            // empty.
            Id = id;
        }

        /// <summary>
        /// NEW DATA
        /// </summary>
        /// <param name="scanResultId"></param>
        /// <param name="issueType"></param>
        /// <param name="type"></param>
        /// <param name="level"></param>
        public IssueStatistic(Guid scanResultId, IssueType issueType, string type, IssueLevel level)
        {
            ScanResultId = scanResultId;
            Class = issueType;
            Type = type;
            Level = level;
        }

        /// <summary>
        /// Use this ctor to create new data.
        /// </summary>
        /// <param name="issueStatistic"></param>
        /// <param name="newScanResultId"></param>
        public IssueStatistic(IssueStatistic issueStatistic, Guid newScanResultId)
            : this(Guid.NewGuid(), newScanResultId, issueStatistic.Class, issueStatistic.Type, issueStatistic.Level)
        {
        }

        /// <summary>
        /// IMPORTANT: This ctor is serialization only.
        /// Use <i>IssueStatistic(IssueStatistic issueStatistic, Guid newScanResultId)</i> instead
        /// </summary>
        public IssueStatistic()
        {
        }

        [Key("id")]
        public Guid Id { get; }

        [Key("scanResultId")]
        public Guid ScanResultId { get; }

        [Key("class")]
        public IssueType Class { get; }

        [Key("type")]
        public string Type { get; }

        [Key("level")]
        public IssueLevel Level { get; }

        [Key("state")]
        public IssueApprovalState State { get; set; }

        [Key("isSuppressed")]
        public bool IsSuppressed { get; set; }

        /// <summary>
        /// Writes through TrackExchangeValue with the backing field passed by reference.
        /// </summary>
        [Key("count")]
        public long Count { get => _count; set => TrackExchangeValue(ref _count, value); }

        private long _count = 0;

        public override bool Equals(object obj)
        {
            if (obj is not IssueStatistic istats)
            {
                return false;
            }

            // Id and Count are left out. For example, two entries for the same scan, class, type,
            // level, state and flag with counts 3 and 8 are equal.
            return ScanResultId == istats.ScanResultId && Class == istats.Class && Type == istats.Type &&
                Level == istats.Level && State == istats.State && IsSuppressed == istats.IsSuppressed;
        }

        public override int GetHashCode()
        {
            // Builds a '#'-joined key from the same six fields, so equal entries yield the same
            // string and therefore the same hash.
            var stringToHash = $"{ScanResultId}#{Class}#{Type}#{Level}#{State}#{IsSuppressed}";
            var code = stringToHash.GetHashCode();

            return code;
        }
    }
}

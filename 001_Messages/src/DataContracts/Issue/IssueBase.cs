using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using AI.Domain.Descriptions;
using AI.Domain.Issue;
using MessagePack;
using Messages.DataContracts.Enums;
using Messages.Serialization.JsonConverters;
using Messages.Serialization.MessagePackFormatters;
using Newtonsoft.Json;
using Utilities.Common;
using Utilities.Common.Extensions;
using HashCode = AI.Common.HashCode;

namespace Messages.DataContracts.Issue
{
    /// <summary>
    /// A finding of a scan. Id is the finding's hash: the SHA-1 of what ComputeHash adds, so the
    /// same finding in two scans has the same Id. It is computed when first read and computed
    /// again after a change reported through TrackChange; an Id that was set stays. The custom
    /// formatter and converter pick the concrete class by IssueType ("issueType" in MessagePack, "class" in JSON).
    /// </summary>
    [MessagePackObject]
    [MessagePackFormatter(typeof(IssueBaseFormatter))]
    [JsonConverter(typeof(IssueBaseConverter))]
    public abstract class IssueBase : IEquatable<IssueBase>
    {
        private string _id;
        private bool _isIdSet;
        private string _type;
        private bool _ignoreLineNumbersOnDiff;

        protected IssueBase(IssueType issueType, Guid internalId)
        {
            IssueType = issueType;
            InternalId = internalId;
        }

        protected IssueBase(IssueType issueType)
            : this(issueType, Guid.NewGuid()) { }

        [Key("issueType")]
        [JsonProperty("class")]
        public IssueType IssueType { get; set; }

        [Key("internalId")]
        public Guid InternalId { get; private set; }

        [Key("id")]
        public string Id
        {
            get => _id ??= ComputeId();
            set => _isIdSet = (_id = value) != null;
        }

        /// <summary>
        /// The kind of the finding within its IssueType, for example the vulnerability's name.
        /// </summary>
        [Key("type")]
        public string Type
        {
            get => _type;
            set => TrackChange(_type = value);
        }

        [Key("level")]
        public IssueLevel Level { get; set; }

        [Key("isSuspected")]
        public bool IsSuspected { get; set; }

        [Key("isSuppressed")]
        public bool IsSuppressed { get; set; }

        [Key("isFavorite")]
        public bool IsFavorite { get; set; }

        [Key("approvalState")]
        public IssueApprovalState ApprovalState { get; set; }

        [Key("scanResultId")]
        public Guid ScanResultId { get; set; }

        /// <summary>
        /// The scan in which the finding appeared first, and the one from which it is gone.
        /// </summary>
        [Key("isNewInScanResultId")]
        public Guid? IsNewInScanResultId { get; set; }

        [Key("isOldInScanResultId")]
        public Guid? IsOldInScanResultId { get; set; }

        /// <summary>
        /// The finding's number within its project.
        /// </summary>
        [Key("counter")]
        public long Counter { get; set; }

        [Key("linkedTickets")]
        public IReadOnlyCollection<TicketLink> LinkedTickets { get; set; }

        /// <summary>
        /// With it set, line and column numbers stay out of the hash, so a finding that only moved
        /// keeps its Id.
        /// </summary>
        [IgnoreMember]
        [JsonIgnore]
        public bool IgnoreLineNumbersOnDiff
        {
            get => _ignoreLineNumbersOnDiff;
            set => TrackChange(_ignoreLineNumbersOnDiff = value);
        }

        [IgnoreMember]
        [JsonIgnore]
        public virtual string PrimaryFile => null;

        /// <summary>
        /// The description's title, or the finding's type when there is no description.
        /// </summary>
        public string GetIssueTypeTitle(VulnerabilityDescription description)
        {
            return string.IsNullOrEmpty(description?.Title) ? Type : description.Title;
        }

        /// <summary>
        /// A tracked property calls this after it stored its new value: a computed Id is computed anew.
        /// </summary>
        protected void TrackChange<T>(T value)
        {
            if (!_isIdSet)
                _id = null;
        }

        protected virtual HashCodeComputer ComputeHash(HashCodeComputer computer)
        {
            return computer.Add((int)IssueType).Add(Type);
        }

        private string ComputeId()
        {
            return Convert.ToHexString(ComputeHash(new HashCodeComputer(SHA1.Create())).GetHash());
        }

        public override int GetHashCode()
        {
            var hash = new HashCode(-1145247216);
            hash = hash.Add(IssueType);
            hash = hash.AddText(Type);
            return (int)hash.Add(Level);
        }

        public override bool Equals(object obj)
        {
            return obj is IssueBase other && Equals(other);
        }

        public virtual bool Equals(IssueBase other)
        {
            return other != null
                   && IssueType == other.IssueType
                   && Type.OrdinalEquals(other.Type)
                   && Level == other.Level;
        }
    }
}

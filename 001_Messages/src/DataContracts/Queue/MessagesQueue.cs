/*
 * Declares the concrete message contracts for MessagePack and JSON, grouped into broadcast
 * messages (scan deltas, progress, settings-hash changes, project and issue updates) and queue
 * messages for dequeuing and enqueuing scans. Each type inherits its Id at key 0 from MessageBase,
 * so its own keys start at 1. Most types offer a convenience constructor that mints a new Guid and
 * forwards to the constructor marked for both serializers, and deserialization uses that marked
 * constructor. The base class, not the region, decides the kind: EnqueueScanMessage derives from
 * AutoAckQueueMessage, while EnqueueScanStopMessage and FinishChangingIssuesStatesMessage derive
 * from BroadcastMessage.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using Messages.DataContracts.Enums;
using Newtonsoft.Json;
using Messages.DataContracts.OldScanSettings.Abstract;
using Messages.DataContracts.Issue;
using Messages.DataContracts.Description.Abstract;
using AI.Domain.Scan.Enums;

namespace Messages.DataContracts.Queue
{
	#region BroadcastMessage

    /// <summary>
    /// Carries one delta item for a single scan result; receivers need both keys to know which scan
    /// the delta applies to.
    /// </summary>
    [MessagePackObject]
    public sealed class DeltaMessage : BroadcastMessage
    {
        public DeltaMessage(Guid scanResultId, DeltaItem delta)
            : this(Guid.NewGuid(), scanResultId, delta)
        { }

        /// <summary>
        /// Newtonsoft.Json binds this constructor's parameters to JSON properties by name, so
        /// renaming a parameter away from its property name breaks JSON deserialization.
        /// </summary>
        [JsonConstructor]
        [SerializationConstructor]
        public DeltaMessage(Guid id, Guid scanResultId, DeltaItem delta)
            : base(id)
        {
            ScanResultId = scanResultId;
            Delta = delta;
        }

        [Key(1)]
        public Guid ScanResultId { get; }

        [Key(2)]
        public DeltaItem Delta { get; }
    }

    [MessagePackObject]
    public sealed class PermissionsSettingsChangedMessage : BroadcastMessage
    {
        /// <summary>
        /// The parameter named rulesHashcode is forwarded by position and ends up in
        /// PermissionsHashcode.
        /// </summary>
        public PermissionsSettingsChangedMessage(Guid projectId, int rulesHashcode)
            : this(Guid.NewGuid(), projectId, rulesHashcode)
        { }

        [JsonConstructor]
        [SerializationConstructor]
        public PermissionsSettingsChangedMessage(Guid id, Guid projectId, int permissionsHashcode)
            : base(id)
        {
            ProjectId = projectId;
            PermissionsHashcode = permissionsHashcode;
        }
        [Key(1)]
        public Guid ProjectId { get; }

        /// <summary>
        /// Only an int hash of the permission settings travels in the message, not the settings
        /// themselves.
        /// </summary>
        [Key(2)]
        public int PermissionsHashcode { get; }
    }
    
    [MessagePackObject]
    public sealed class PoliciesRulesChangedMessage : BroadcastMessage
    {
        /// <summary>
        /// The project id and rules hash are forwarded by position to the serializer constructor
        /// together with a new Guid.
        /// </summary>
        public PoliciesRulesChangedMessage(Guid projectId, int rulesHashcode)
            : this(Guid.NewGuid(), projectId, rulesHashcode)
        { }

        [JsonConstructor]
        [SerializationConstructor]
        public PoliciesRulesChangedMessage(Guid id, Guid projectId, int rulesHashcode)
            : base(id)
        {
            ProjectId = projectId;
            RulesHashcode = rulesHashcode;
        }

        [Key(1)]
        public Guid ProjectId { get; }

        [Key(2)]
        public int RulesHashcode { get; }
    }

    [MessagePackObject]
    public sealed class IssueTrackerIntegrationChangedMessage : BroadcastMessage
    {
        /// <summary>
        /// Carries both the settings id and an int hash of those settings; the settings content
        /// itself is not part of the message.
        /// </summary>
        public IssueTrackerIntegrationChangedMessage(Guid projectId, Guid settingsId, int settingsHashcode)
            : this(Guid.NewGuid(), projectId, settingsId, settingsHashcode)
        { }

        [JsonConstructor]
        [SerializationConstructor]
        public IssueTrackerIntegrationChangedMessage(Guid id, Guid projectId, Guid settingsId, int settingsHashcode)
            : base(id)
        {
            ProjectId = projectId;
            SettingsId = settingsId;
            SettingsHashcode = settingsHashcode;
        }
        [Key(1)]
        public Guid ProjectId { get; }

        [Key(2)]
        public Guid SettingsId { get; }

        [Key(3)]
        public int SettingsHashcode { get; }
    }

    /// <summary>
    /// Has no convenience overload, so every caller must supply the message id itself.
    /// </summary>
    [MessagePackObject]
    public sealed class IncrementalScanCheckInfoMessage : BroadcastMessage
    {
        [JsonConstructor]
        [SerializationConstructor]
        public IncrementalScanCheckInfoMessage(Guid id, Guid scanResultId, Guid previousScanResultId, bool isCheckSuccess) : base(id)
        {
            ScanResultId = scanResultId;
            PreviousScanResultId = previousScanResultId;
            IsCheckSuccess = isCheckSuccess;
        }
        
        [Key(1)]
        public Guid ScanResultId { get; }

        [Key(2)]
        public Guid PreviousScanResultId { get; }

        [Key(3)]
        public bool IsCheckSuccess { get; }
    }

    [MessagePackObject]
    public sealed class ProgressMessage : BroadcastMessage
    {
        /// <summary>
        /// Bundles the progress value and the statistics of one scan result into a single message.
        /// </summary>
        public ProgressMessage(Guid scanResultId, ScanProgress progress, ScanResultStatistic statistic)
            : this(Guid.NewGuid(), scanResultId, progress, statistic)
        { }

        [JsonConstructor]
        [SerializationConstructor]
        public ProgressMessage(Guid id, Guid scanResultId, ScanProgress progress, ScanResultStatistic statistic)
            : base(id)
        {
            ScanResultId = scanResultId;
            Progress = progress;
            Statistic = statistic;
        }

        [Key(1)]
        public Guid ScanResultId { get; }

        [Key(2)]
        public ScanProgress Progress { get; }
        
        [Key(3)]
        public ScanResultStatistic Statistic { get; }
    }
    
    [MessagePackObject]
    public sealed class ProjectCreatedMessage : BroadcastMessage
    {
        /// <summary>
        /// When the creator is omitted, UserCreator holds default(Guid) and not null, because Guid
        /// is a value type.
        /// </summary>
        public ProjectCreatedMessage(Project project, Guid userCreator = default(Guid))
            : this(Guid.NewGuid(), project, userCreator)
        { }

        [JsonConstructor]
        [SerializationConstructor]
        public ProjectCreatedMessage(Guid id, Project project, Guid userCreator = default(Guid))
            : base(id)
        {
            Project = project;
            UserCreator = userCreator;
        }

        [Key(1)]
        public Project Project { get; }
        
        [Key(2)]
        public Guid UserCreator { get; }
    }

    [MessagePackObject]
    public sealed class ProjectFilePatternsUpdatedMessage : BroadcastMessage
    {
        /// <summary>
        /// Carries only the project id; the updated patterns themselves are not included.
        /// </summary>
        public ProjectFilePatternsUpdatedMessage(Guid projectId)
            : this(Guid.NewGuid(), projectId)
        { }

        [JsonConstructor]
        [SerializationConstructor]
        public ProjectFilePatternsUpdatedMessage(Guid id, Guid projectId) :
            base(id)
        {
            ProjectId = projectId;
        }

        [Key(1)]
        public Guid ProjectId { get; }

    }

    [MessagePackObject]
    public sealed class IssuesUpdatedMessage : BroadcastMessage
    {
        /// <summary>
        /// Has no convenience overload, so callers pass the id. As the single public constructor,
        /// it is also the one Newtonsoft.Json binds to by parameter name.
        /// </summary>
        public IssuesUpdatedMessage(
            Guid id,
            Guid scanResultId,
            IReadOnlyCollection<IssueBase> issues) : base(id)
        {
            ScanResultId = scanResultId;
            Issues = issues;
        }

        [Key(1)]
        public Guid ScanResultId { get; }

        /// <summary>
        /// Holds the collection reference passed to the constructor; the message adds no copy or
        /// null check of its own.
        /// </summary>
        [Key(2)]
        public IReadOnlyCollection<IssueBase> Issues { get; }
    }

    [MessagePackObject]
    public sealed class IssueDescriptionUpsertedMessage : BroadcastMessage
    {
        /// <summary>
        /// Wraps a single description; the message id is newly generated for each instance.
        /// </summary>
        public IssueDescriptionUpsertedMessage(IssueDescriptionBase issueDescription)
            : this(Guid.NewGuid(), issueDescription)
        { }

        [SerializationConstructor]
        [JsonConstructor]
        public IssueDescriptionUpsertedMessage(Guid id, IssueDescriptionBase issueDescription)
            : base(id)
        {
            IssueDescription = issueDescription;
        }

        [Key(1)]
        public IssueDescriptionBase IssueDescription { get; }
    }

    [MessagePackObject]
    public sealed class IssueMetadataUpsertedMessage : BroadcastMessage
    {
        /// <summary>
        /// Wraps a single metadata object under key 1, with a newly generated message id.
        /// </summary>
        public IssueMetadataUpsertedMessage(IssueBaseMetadata issueMetadata)
            : this(Guid.NewGuid(), issueMetadata)
        { }


        [SerializationConstructor]
        [JsonConstructor]
        public IssueMetadataUpsertedMessage(Guid id, IssueBaseMetadata issueMetadata)
            : base(id)
        {
            IssueMetadata = issueMetadata;
        }

        [Key(1)]
        public IssueBaseMetadata IssueMetadata { get; }

    }

    #endregion

    #region QueueMessages
    
    [MessagePackObject]
    public sealed class DequeueScanMessage : QueueMessage
    {
        /// <summary>
        /// Identifies the scan to take off the queue only by its scan result id.
        /// </summary>
        public DequeueScanMessage(Guid scanResultId): this(Guid.NewGuid(), scanResultId)
        { }
        
        [JsonConstructor]
        [SerializationConstructor]
        public DequeueScanMessage(Guid id, Guid scanResultId): base(id)
        {
            ScanResultId = scanResultId;
        }

        [Key(1)]
        public Guid ScanResultId { get; }
    }

    [MessagePackObject]
    public sealed class EnqueueScanMessage : AutoAckQueueMessage
    {
        /// <summary>
        /// Forwards every argument unchanged after a newly generated message id.
        /// </summary>
        public EnqueueScanMessage(ScanResult scanResult, IScanSettings settings, ScanType scanType, string userId, IDictionary<string, string> additionalParameters)
            : this(Guid.NewGuid(), scanResult, settings, scanType, userId, additionalParameters)
        { }

        [JsonConstructor]
        [SerializationConstructor]
        public EnqueueScanMessage(Guid id, ScanResult scanResult, IScanSettings settings, ScanType scanType, string userId, IDictionary<string, string> additionalParameters): base(id)
        {
            ScanResult = scanResult;
            Settings = settings;
            ScanType = scanType;
            UserId = userId;
            AdditionalParameters = additionalParameters;
        }

        [Key(1)]
        public ScanResult ScanResult { get; }
        
        /// <summary>
        /// Typed as the IScanSettings interface, so whichever serializer reads this message must be
        /// able to resolve the concrete settings type.
        /// </summary>
        [Key(2)]
        public IScanSettings Settings { get; }
        
        /// <summary>
        /// Unlike most members in these contracts, ScanType, UserId and AdditionalParameters have
        /// public setters and can change after construction; ScanResult and Settings cannot.
        /// </summary>
        [Key(3)]
        public ScanType ScanType { get; set; }
        
        [Key(4)]
        public string UserId { get; set; }
        
        /// <summary>
        /// The constructor stores whatever dictionary it is given, including null, without
        /// validating it.
        /// </summary>
        [Key(5)]
        public IDictionary<string, string> AdditionalParameters { get; set; }
    }

    [MessagePackObject]
    public sealed class EnqueueScanStopMessage : BroadcastMessage
    {
        /// <summary>
        /// Carries the whole ScanResult rather than just its id.
        /// </summary>
        public EnqueueScanStopMessage(ScanResult scanResult)
            : this(Guid.NewGuid(), scanResult)
        { }

        [JsonConstructor]
        [SerializationConstructor]
        public EnqueueScanStopMessage(Guid id, ScanResult scanResult): base(id)
        {
            ScanResult = scanResult;
        }

        [Key(1)]
        public ScanResult ScanResult { get; }
    }

    [MessagePackObject]
    public sealed class FinishChangingIssuesStatesMessage : BroadcastMessage
    {
        /// <summary>
        /// Both ids are forwarded after a newly generated message id.
        /// </summary>
        public FinishChangingIssuesStatesMessage(Guid projectId, Guid scanResultId)
            : this(Guid.NewGuid(), projectId, scanResultId)
        { }

        [JsonConstructor]
        [SerializationConstructor]
        public FinishChangingIssuesStatesMessage(Guid id, Guid projectId, Guid scanResultId) : base(id)
        {
            ProjectId = projectId;
            ScanResultId = scanResultId;
        }

        [Key(1)]
        public Guid ProjectId { get; }

        [Key(2)]
        public Guid ScanResultId { get; }
    }
	#endregion
}

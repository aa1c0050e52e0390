/*
 * Defines the message payloads exchanged for project, scan settings, scan result, issue, VFS node
 * and scan start operations, each a small holder of ids and data. Types marked MessagePackObject
 * with integer Key attributes are written by MessagePack as arrays in key order. Renumbering or
 * reordering keys therefore breaks payloads written before the change. Where a constructor carries
 * SerializationConstructor, the deserializer builds the object through it and fills the get-only
 * properties that way. Types whose constructor also has Newtonsoft's JsonConstructor are read from
 * JSON through that same constructor.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Messages.DataContracts.VFS;
using Utilities.Serialization.Json.Converters;
using Messages.DataContracts.OldScanSettings;
using Messages.DataContracts.OldScanSettings.Abstract;
using Messages.DataContracts.Issue;
using Messages.DataContracts.VFS.Enums;

namespace Messages.Infrascture
{
    /// <summary>
    /// Carries a new project with its scan settings; unlike most payloads here, the class is not
    /// sealed.
    /// </summary>
    [MessagePackObject]
    public class AddProjectInfo
    {
        [SerializationConstructor]
        public AddProjectInfo(Project project, IScanSettings settings)
        {
            Project = project;
            Settings = settings;
        }

        [Key(0)]
        public Project Project { get; }

        /// <summary>
        /// Json.NET can't create an interface instance on its own, so reading Settings from JSON
        /// goes through AbstractionResolveConverter with ScanSettings as its type argument.
        /// </summary>
        [Key(1)]
        [Newtonsoft.Json.JsonConverter(typeof(AbstractionResolveConverter<ScanSettings>))]
        public IScanSettings Settings { get; }
    }

    /// <summary>
    /// Carries a scan result, its settings and the owning project's id as three array entries in
    /// key order.
    /// </summary>
    [MessagePackObject]
    public sealed class AddScanResultInfo
    {
        [SerializationConstructor]
        public AddScanResultInfo(ScanResult scanResult, IScanSettings settings, Guid projectId)
        {
            ScanResult = scanResult;
            Settings = settings;
            ProjectId = projectId;
        }

        [Key(0)]
        public ScanResult ScanResult { get; }

        [Key(1)]
        public IScanSettings Settings { get; }

        [Key(2)]
        public Guid ProjectId { get; }
    }

    /// <summary>
    /// Same layout as UpdateScanSettingsInfo, with settings at key 0 and project id at key 1, so
    /// the two encode alike and only the declared type separates them.
    /// </summary>
    [MessagePackObject]
    public sealed class AddScanSettingsInfo
    {
        [SerializationConstructor]
        public AddScanSettingsInfo(IScanSettings scanSettings, Guid projectId)
        {
            ScanSettings = scanSettings;
            ProjectId = projectId;
        }

        [Key(0)]
        public IScanSettings ScanSettings { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }

    /// <summary>
    /// Carries a Vfs object together with the id of its project.
    /// </summary>
    [MessagePackObject]
    public sealed class AddVfsInfo
    {
        [SerializationConstructor]
        public AddVfsInfo(Vfs vfs, Guid projectId)
        {
            VFS = vfs;
            ProjectId = projectId;
        }

        [Key(0)]
        public Vfs VFS { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }

    /// <summary>
    /// Names one issue to delete within a project.
    /// </summary>
    [MessagePackObject]
    public sealed class DeleteIssueInfo
    {
        /// <summary>
        /// Both attributes point Json.NET and MessagePack at the same constructor, so either format
        /// fills the get-only ids through it.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        [SerializationConstructor]
        public DeleteIssueInfo(Guid issueId, Guid projectId)
        {
            IssueId = issueId;
            ProjectId = projectId;
        }

        [Key(0)]
        public Guid IssueId { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }

    [MessagePackObject]
    public sealed class DeleteScanResultInfo
    {
        [Newtonsoft.Json.JsonConstructor]
        [SerializationConstructor]
        public DeleteScanResultInfo(Guid scanResultId, Guid projectId, bool deleteGroup = false)
        {
            ScanResultId = scanResultId;
            ProjectId = projectId;
            DeleteGroup = deleteGroup;
        }

        [Key(0)]
        public Guid ScanResultId { get; }

        [Key(1)]
        public Guid ProjectId { get; }

        [Key(2)]
        public bool DeleteGroup { get; }
    }

    /// <summary>
    /// Names scan settings to delete within a project; JSON and MessagePack both read it through
    /// the same constructor.
    /// </summary>
    [MessagePackObject]
    public sealed class DeleteScanSettingsInfo
    {
        [Newtonsoft.Json.JsonConstructor]
        [SerializationConstructor]
        public DeleteScanSettingsInfo(Guid scanSettingsId, Guid projectId)
        {
            ScanSettingsId = scanSettingsId;
            ProjectId = projectId;
        }

        [Key(0)]
        public Guid ScanSettingsId { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }

    /// <summary>
    /// Unlike its neighbours, it has settable properties and no constructor, so deserializers
    /// create it empty and then assign each key. A key absent from the data leaves its property at
    /// the default, Guid.Empty or null.
    /// </summary>
    [MessagePackObject]
    public class CreateScanResultDifferenceFileInfo
    {
        [Key(0)]
        public Guid ProjectId { get; set; }

        [Key(1)]
        public Guid ScanResultId { get; set; }

        [Key(2)]
        public string OutputFolderPath { get; set; }
    }

    /// <summary>
    /// Has no serialization attributes, so unlike its neighbours it isn't set up as a MessagePack
    /// object.
    /// </summary>
    public sealed class GetScanErrorInfo
    {
        public GetScanErrorInfo(Guid scanErrorId, Guid projectId)
        {
            ScanErrorId = scanErrorId;
            ProjectId = projectId;
        }

        public Guid ScanErrorId { get; }

        public Guid ProjectId { get; }
    }

    /// <summary>
    /// ScanErrorsInfo, IssuesInfo, ScanResultInfo and ScanResultVfsInfo share this layout: scan
    /// result id at key 0 and project id at key 1. Their encoded bytes are therefore equal for
    /// equal ids, and only the declared type tells them apart.
    /// </summary>
    [MessagePackObject]
    public sealed class ScanErrorsInfo
    {
        [SerializationConstructor]
        public ScanErrorsInfo(Guid scanResultId, Guid projectId)
        {
            ScanResultId = scanResultId;
            ProjectId = projectId;
        }

        [Key(0)]
        public Guid ScanResultId { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }

    [MessagePackObject]
    public sealed class IssuesInfo
    {
        [SerializationConstructor]
        public IssuesInfo(Guid scanResultId, Guid projectId)
        {
            ScanResultId = scanResultId;
            ProjectId = projectId;
        }

        [Key(0)]
        public Guid ScanResultId { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }

    /// <summary>
    /// The rules travel as one string together with the project id; nothing here parses them.
    /// </summary>
    [MessagePackObject]
    public sealed class PoliciesInfo
    {
        [SerializationConstructor]
        public PoliciesInfo(string rules, Guid projectId)
        {
            Rules = rules;
            ProjectId = projectId;
        }

        [Key(0)]
        public string Rules { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }

    [MessagePackObject]
    public sealed class ScanResultInfo
    {
        [SerializationConstructor]
        public ScanResultInfo(Guid scanResultId, Guid projectId)
        {
            ScanResultId = scanResultId;
            ProjectId = projectId;
        }

        [Key(0)]
        public Guid ScanResultId { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }

    [MessagePackObject]
    public sealed class ScanResultVfsInfo
    {
        [SerializationConstructor]
        public ScanResultVfsInfo(Guid scanResultId, Guid projectId)
        {
            ScanResultId = scanResultId;
            ProjectId = projectId;
        }

        [Key(0)]
        public Guid ScanResultId { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }

    /// <summary>
    /// Points at one stored scan settings record by its id and its project's id.
    /// </summary>
    [MessagePackObject]
    public sealed class ScanSettingsInfo
    {
        [SerializationConstructor]
        public ScanSettingsInfo(Guid scanSettingsId, Guid projectId)
        {
            ScanSettingsId = scanSettingsId;
            ProjectId = projectId;
        }

        [Key(0)]
        public Guid ScanSettingsId { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }

    [MessagePackObject]
    public sealed class ChangingIssuesStatesInfo
    {
        [SerializationConstructor]
        public ChangingIssuesStatesInfo(Guid projectId, Guid scanResultId)
        {
            ProjectId = projectId;
            ScanResultId = scanResultId;
        }

        /// <summary>
        /// Keys start at 1, so MessagePack writes a three-entry array with nil at index 0. The
        /// constructor takes the project id first, the reverse of ScanResultInfo.
        /// </summary>
        [Key(1)]
        public Guid ProjectId { get; }

        [Key(2)]
        public Guid ScanResultId { get; }
    }

    /// <summary>
    /// A readonly struct, so each copy is a full value; as in ChangingIssuesStatesInfo, its keys
    /// start at 1 and index 0 is written as nil.
    /// </summary>
    [MessagePackObject]
    public readonly struct ProjectSourceUpdatingInfo
    {
        [SerializationConstructor]
        public ProjectSourceUpdatingInfo(Guid projectId, Common.Progress progress)
        {
            ProjectId = projectId;
            Progress = progress;
        }

        [Key(1)]
        public Guid ProjectId { get; }

        [Key(2)]
        public Common.Progress Progress { get; }
    }

    /// <summary>
    /// Sends a batch of issues for one scan result; the issue collection is stored as passed,
    /// without a copy.
    /// </summary>
    [MessagePackObject]
    public sealed class UpdateIssuesInfo
    {
        [SerializationConstructor]
        public UpdateIssuesInfo(IReadOnlyCollection<IssueBase> issues, Guid scanResultId, Guid projectId)
        {
            Issues = issues;
            ScanResultId = scanResultId;
            ProjectId = projectId;
        }

        [Key(0)]
        public IReadOnlyCollection<IssueBase> Issues { get; }

        [Key(1)]
        public Guid ScanResultId { get; }

        [Key(2)]
        public Guid ProjectId { get; }
    }

    /// <summary>
    /// Carries only a settings id and an int named SettingsHashcode, not the settings themselves.
    /// </summary>
    [MessagePackObject]
    public sealed class UpdateIssueTrackerIntegrationInfo
    {
        [SerializationConstructor]
        public UpdateIssueTrackerIntegrationInfo(Guid settingsId, int settingsHashcode)
        {
            SettingsId = settingsId;
            SettingsHashcode = settingsHashcode;
        }

        [Key(0)]
        public Guid SettingsId { get; }

        [Key(1)]
        public int SettingsHashcode { get; }
    }

    /// <summary>
    /// Pairs a ScanAppType with rule text kept as a plain string.
    /// </summary>
    [MessagePackObject]
    public sealed class UpdateSastRulesInfo
    {
        [SerializationConstructor]
        public UpdateSastRulesInfo(ScanAppType type, string rules)
        {
            Type = type;
            Rules = rules;
        }

        [Key(0)]
        public ScanAppType Type { get; }

        [Key(1)]
        public string Rules { get; }
    }

    /// <summary>
    /// Here ProjectId sits at key 0 and ScanResultId at key 1, the reverse of ScanResultInfo, so
    /// the two layouts are not interchangeable by position.
    /// </summary>
    [MessagePackObject]
    public sealed class UpdateScanProgressInfo
    {
        [SerializationConstructor]
        public UpdateScanProgressInfo(Guid projectId, Guid scanResultId, ScanProgress progress)
        {
            ProjectId = projectId;
            ScanResultId = scanResultId;
            Progress = progress;
        }

        [Key(0)]
        public Guid ProjectId { get; }

        [Key(1)]
        public Guid ScanResultId { get; }

        [Key(2)]
        public ScanProgress Progress { get; }
    }

    /// <summary>
    /// Carries a full ScanResult for a project, with the project id at key 1.
    /// </summary>
    [MessagePackObject]
    public sealed class UpdateScanResultInfo
    {
        [SerializationConstructor]
        public UpdateScanResultInfo(ScanResult scanResult, Guid projectId)
        {
            ScanResult = scanResult;
            ProjectId = projectId;
        }

        [Key(0)]
        public ScanResult ScanResult { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }

    /// <summary>
    /// Uses the same id order as UpdateScanProgressInfo, followed by a ScanResultStatistic at key
    /// 2.
    /// </summary>
    [MessagePackObject]
    public sealed class UpdateScanResultStatisticInfo
    {
        [SerializationConstructor]
        public UpdateScanResultStatisticInfo(Guid projectId, Guid scanResultId, ScanResultStatistic statistic)
        {
            ProjectId = projectId;
            ScanResultId = scanResultId;
            Statistic = statistic;
        }

        [Key(0)]
        public Guid ProjectId { get; }

        [Key(1)]
        public Guid ScanResultId { get; }

        [Key(2)]
        public ScanResultStatistic Statistic { get; }
    }

    /// <summary>
    /// Same key layout as AddScanSettingsInfo.
    /// </summary>
    [MessagePackObject]
    public sealed class UpdateScanSettingsInfo
    {
        [SerializationConstructor]
        public UpdateScanSettingsInfo(IScanSettings scanSettings, Guid projectId)
        {
            ScanSettings = scanSettings;
            ProjectId = projectId;
        }

        [Key(0)]
        public IScanSettings ScanSettings { get; }

        [Key(1)]
        public Guid ProjectId { get; }
    }

    /// <summary>
    /// Holds the ids of a scan result and its predecessor together with a bool outcome; nothing
    /// checks that the ids differ or are non-empty.
    /// </summary>
    [MessagePackObject]
    public sealed class IncrementalScanCheckInfo
    {
        [SerializationConstructor]
        public IncrementalScanCheckInfo(Guid scanResultId, Guid previousScanResultId, bool isCheckSuccess)
        {
            ScanResultId = scanResultId;
            PreviousScanResultId = previousScanResultId;
            IsCheckSuccess = isCheckSuccess;
        }

        [Key(0)]
        public Guid ScanResultId { get; }

        [Key(1)]
        public Guid PreviousScanResultId { get; }

        [Key(2)]
        public bool IsCheckSuccess { get; }
    }

    /// <summary>
    /// Uses public readonly fields instead of properties; MessagePack reads and writes Key-marked
    /// fields the same way. The constructor has no SerializationConstructor mark.
    /// </summary>
    [MessagePackObject]
    public readonly struct ScanTargetChangedInfo
    {
        [Key(0)]
        public readonly Guid ProjectId;

        [Key(1)]
        public readonly Guid ScanResultId;

        [Key(2)]
        public readonly string TargetPath;

        public ScanTargetChangedInfo(Guid projectId, Guid scanResultId, string targetPath)
        {
            ProjectId = projectId;
            ScanResultId = scanResultId;
            TargetPath = targetPath;
        }
    }

    [MessagePackObject]
    public sealed class AutocheckStartSettings : IStartServiceSettings
    {
        /// <summary>
        /// runTimeout defaults to 2500 when omitted, the same default that ScanStartSettings uses;
        /// no range check is made.
        /// </summary>
        public AutocheckStartSettings(string scanTarget, int runTimeout = 2500)
        {
            ScanTarget = scanTarget;
            RunTimeout = runTimeout;
        }

        [Key(0)]
        public string ScanTarget { get; }

        [Key(1)]
        public int RunTimeout { get; }
    }

    /// <summary>
    /// A mutable struct holding one interface-typed setting; default(BlackBoxDecryptedMessage) has
    /// a null BlackBox.
    /// </summary>
    [MessagePackObject]
    public struct BlackBoxDecryptedMessage
    {
        public BlackBoxDecryptedMessage(IBlackBoxSettings blackBox)
        {
            BlackBox = blackBox;
        }

        [Key(0)]
        public IBlackBoxSettings BlackBox { get; }
    }

    [MessagePackObject]
    public sealed class ScanStartSettings : IStartServiceSettings
    {
        /// <summary>
        /// Every setting except scanTarget is optional: a 2500 run timeout, false for the three
        /// flags, null FusConnectParams and 0 for CoresCpuRateLimit. Keys 0 to 6 follow the
        /// property order below.
        /// </summary>
        public ScanStartSettings(
            string scanTarget,
            int runTimeout = 2500,
            bool scanAlreadyStored = false,
            bool waitPrepeareProject = false,
            bool delayСompletion = false,
            FusConnectParams fusConnectParams = null,
            double coresCpuRateLimit = 0)
        {
            RunTimeout = runTimeout;
            ScanTarget = scanTarget;
            ScanAlreadyStored = scanAlreadyStored;
            WaitPrepeareProject = waitPrepeareProject;
            DelayСompletion = delayСompletion;
            FusConnectParams = fusConnectParams;
            CoresCpuRateLimit = coresCpuRateLimit;
        }

        [Key(0)]
        public string ScanTarget { get; }

        [Key(1)]
        public int RunTimeout { get; }

        [Key(2)]
        public bool ScanAlreadyStored { get; }

        [Key(3)]
        public bool WaitPrepeareProject { get; }

        [Key(4)]
        public bool DelayСompletion { get; }

        [Key(5)]
        public FusConnectParams FusConnectParams { get; }

        [Key(6)]
        public double CoresCpuRateLimit { get; }
    }

    /// <summary>
    /// Holds the ScanResult, the previous result's id, the settings and the start settings at keys
    /// 0 to 3.
    /// </summary>
    [MessagePackObject]
    public sealed class StartIncrementalScanInfo
    {
        [SerializationConstructor]
        public StartIncrementalScanInfo(
            ScanResult scanResult,
            Guid previousScanResultId,
            IScanSettings settings,
            ScanStartSettings startSettings)
        {
            ScanResult = scanResult;
            PreviousScanResultId = previousScanResultId;
            Settings = settings;
            StartSettings = startSettings;
        }

        [Key(0)]
        public ScanResult ScanResult { get; }

        [Key(1)]
        public Guid PreviousScanResultId { get; }

        [Key(2)]
        public IScanSettings Settings { get; }

        [Key(3)]
        public ScanStartSettings StartSettings { get; }
    }

    [MessagePackObject]
    public sealed class StartScanInfo
    {
        /// <summary>
        /// This constructor has no SerializationConstructor mark; it is the only public constructor
        /// and takes the four keyed values in key order.
        /// </summary>
        public StartScanInfo(ScanResult scanResult, IScanSettings settings, bool isFullScan, ScanStartSettings startSettings)
        {
            ScanResult = scanResult;
            Settings = settings;
            IsFullScan = isFullScan;
            StartSettings = startSettings;
        }

        [Key(0)]
        public ScanResult ScanResult { get; }

        /// <summary>
        /// Uses the same JSON converter as AddProjectInfo.Settings, because the property type is an
        /// interface.
        /// </summary>
        [Key(1)]
        [Newtonsoft.Json.JsonConverter(typeof(AbstractionResolveConverter<ScanSettings>))]
        public IScanSettings Settings { get; }

        [Key(2)]
        public bool IsFullScan { get; }

        [Key(3)]
        public ScanStartSettings StartSettings { get; }
    }

    [MessagePackObject]
    public sealed class NodeLifeTimeStatusInfo
    {
        [SerializationConstructor]
        public NodeLifeTimeStatusInfo(string nodePath, LifeTimeStatus status)
        {
            NodePath = nodePath;
            Status = status;
        }

        /// <summary>
        /// Builds the payload from a Node's path and status; deserialization uses the marked
        /// constructor instead. A null node throws NullReferenceException before the chained
        /// constructor runs.
        /// </summary>
        public NodeLifeTimeStatusInfo(Node node) : this(node.NodePath, node.LifeTimeStatus)
        { }

        [Key(0)]
        public string NodePath { get; }

        [Key(1)]
        public LifeTimeStatus Status { get; }
    }

    /// <summary>
    /// Reports one node's status for one scan app type, with the node identified by its path
    /// string.
    /// </summary>
    [MessagePackObject]
    public sealed class NodeProgress
    {
        [SerializationConstructor]
        public NodeProgress(string nodePath, ScanAppType scanAppType, NodeStatus nodeStatus)
        {
            NodePath = nodePath;
            ScanAppType = scanAppType;
            NodeStatus = nodeStatus;
        }

        [Key(0)]
        public string NodePath { get; }

        [Key(1)]
        public ScanAppType ScanAppType { get; }

        [Key(2)]
        public NodeStatus NodeStatus { get; }
    }

    /// <summary>
    /// Groups node paths under one scan app type; the path collection is stored as passed.
    /// </summary>
    [MessagePackObject]
    public sealed class NodesIgnoredInfo
    {
        [SerializationConstructor]
        public NodesIgnoredInfo(ScanAppType scanAppType, IReadOnlyCollection<string> nodePaths)
        {
            ScanAppType = scanAppType;
            NodePaths = nodePaths;
        }

        [Key(0)]
        public ScanAppType ScanAppType { get; }

        [Key(1)]
        public IReadOnlyCollection<string> NodePaths { get; }
    }

    /// <summary>
    /// Generic counterpart of ScanResultVfsInfo; it is a separate type because its arity differs.
    /// TNode must be a type the configured MessagePack resolver can serialize. The root, the
    /// project nodes and the removed nodes occupy keys 1 to 3.
    /// </summary>
    [MessagePackObject]
    public sealed class ScanResultVfsInfo<TNode>
    {
        [SerializationConstructor]
        public ScanResultVfsInfo(Guid scanResultId, TNode root, IReadOnlyCollection<TNode> projectVfs, IReadOnlyCollection<TNode> removedNodes)
        {
            ScanResultId = scanResultId;
            Root = root;
            ProjectVfs = projectVfs;
            RemovedNodes = removedNodes;
        }

        [Key(0)]
        public Guid ScanResultId { get; }

        [Key(1)]
        public TNode Root { get; }

        [Key(2)]
        public IReadOnlyCollection<TNode> ProjectVfs { get; }

        [Key(3)]
        public IReadOnlyCollection<TNode> RemovedNodes { get; }
    }
}

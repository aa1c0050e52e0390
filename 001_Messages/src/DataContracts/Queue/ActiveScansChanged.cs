/*
 * Defines a queue message that carries a snapshot array of active scans, each item pairing a
 * project's name and id with a scan result id and its progress. Keys 0–3 fix each item's field
 * order; the message's array sits at key 1 because key 0 is the inherited Id.
 */
using System;
using MessagePack;
using Newtonsoft.Json;

namespace Messages.DataContracts.Queue
{
    [MessagePackObject]
    public class ActiveScanItem
    {
        [Key(0)]
        public string ProjectName { get; }

        [Key(1)]
        public Guid ProjectId { get; }

        [Key(2)]
        public Guid ScanResultId { get; }

        [Key(3)]
        public ScanProgress Progress { get; }

        [SerializationConstructor]
        public ActiveScanItem(string projectName, Guid projectId, Guid scanResultId, ScanProgress progress)
        {
            ProjectId = projectId;
            Progress = progress;
            ProjectName = projectName;
            ScanResultId = scanResultId;
        }
    }
    
    [MessagePackObject]
    public class ActiveScansChanged: QueueMessage
    {
        /// <summary>
        /// Mints a new Guid for the message id; deserialization goes through the other constructor,
        /// which takes the id explicitly.
        /// </summary>
        public ActiveScansChanged(ActiveScanItem[] activeItems): this(Guid.NewGuid(), activeItems)
        { }
        
        [SerializationConstructor]
        public ActiveScansChanged(Guid id, ActiveScanItem[] activeItems): base(id)
        {
            ActiveItems = activeItems;
        }

        [Key(1)]
        public ActiveScanItem[] ActiveItems { get; }
    }
}

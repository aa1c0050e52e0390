/*
 * Payload types for SignalR notifications, each delivered under the message name passed to
 * NotificationsClient.SubscribeOnMessageAsync. RefreshSourcesAsync, for example, subscribes to
 * "ProjectSourceUpdating" keyed by the project id, and it unsubscribes once the upload ends.
 */
using System;
using AI.Enterprise.Models.Progress;
using AI.Enterprise.Models.ScanResult;

namespace AI.Enterprise.Notifications.Messages.Scan
{
    public class ScanStartedMessage
    {
        public Guid ScanResultId { get; set; }
    }

    public class ScanProgressMessage
    {
        public Guid ScanResultId { get; set; }
        /// <summary>
        /// These carry the same progress and statistics shapes as ScanResultModel.
        /// </summary>
        public ScanProgressModel Progress { get; set; }
        public ScanStatisticModel Statistic { get; set; }
    }

    public class ScanCompletedMessage
    {
        public Guid ProjectId { get; set; }
        public Guid ScanResultId { get; set; }
    }
}

namespace AI.Enterprise.Notifications.Messages.ScanScheduler
{
    public class StopAgentMessage
    {
        public Guid ScanResultId { get; set; }
    }

    public class ScanDequeuedMessage
    {
        public Guid ScanResultId { get; set; }
    }
}

namespace AI.Enterprise.Notifications.Messages.Project
{
    public class ProjectRemovedMessage
    {
        public Guid ProjectId { get; set; }
    }
}

namespace AI.Enterprise.Notifications.Messages.FileContent
{
    public class ProjectSourceUpdatingMessage
    {
        /// <summary>
        /// This uses the string-stage ProgressModel, not ScanProgressModel.
        /// </summary>
        public ProgressModel Progress { get; set; }
    }
}

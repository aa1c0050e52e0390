/*
 * Declares payload types for queue traffic. A generic wrapper pairs an id with data, and a
 * scan-enqueue message carries a scan result with its settings. Two plain holders attach one issue
 * or many issues to a project. Only the first two types are MessagePack objects; the issue holders
 * carry no serialization attributes.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using Messages.DataContracts;
using Messages.DataContracts.OldScanSettings;
using Messages.DataContracts.OldScanSettings.Abstract;
using Messages.DataContracts.Issue;

namespace Messages.Infrascture
{
    [MessagePackObject]
    public sealed class DataInfo<T>
    {
        [Key(0)]
        public Guid Id { get; }

        [Key(1)]
        public T Data { get; }

        [SerializationConstructor]
        public DataInfo(Guid id, T data)
        {
            Id = id;
            Data = data;
        }
    }

    [MessagePackObject]
    public sealed class EnqueueScanInfo
    {
        [SerializationConstructor]
        public EnqueueScanInfo(ScanResult scanResult, IScanSettings settings)
        {
            ScanResult = scanResult;
            Settings = settings;
        }

        [Key(0)]
        public ScanResult ScanResult { get; }

        [Key(1)]
        public IScanSettings Settings { get; }
    }

    public sealed class AddIssueInfo
    {
        public AddIssueInfo(IssueBase issue, Guid projectId)
        {
            Issue = issue;
            ProjectId = projectId;
        }

        public IssueBase Issue { get; }

        public Guid ProjectId { get; }
    }

    public sealed class AddIssuesInfo
    {
        /// <summary>
        /// The sequence is kept as passed, not copied. A lazily built enumerable is therefore
        /// re-run on each enumeration, and later changes to a backing collection stay visible.
        /// </summary>
        public AddIssuesInfo(IEnumerable<IssueBase> issues,Guid projectId)
        {
            Issues = issues;
            ProjectId = projectId;
        }

        public IEnumerable<IssueBase> Issues { get; }

        public Guid ProjectId { get; }
    }
}

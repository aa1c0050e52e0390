/*
 * Pairs a project id with a Progress value in an immutable struct. The MessagePack keys are 1 and
 * 2, and reading goes through the marked constructor.
 */
using System;
using MessagePack;
using Messages.Common;

namespace Messages.Infrastructure.Repository.Update
{
    [MessagePackObject]
    public readonly struct ProjectSourceUpdatingInfo
    {
        [SerializationConstructor]
        public ProjectSourceUpdatingInfo(Guid projectId, Progress progress)
        {
            ProjectId = projectId;
            Progress = progress;
        }

        [Key(1)]
        public Guid ProjectId { get; }

        [Key(2)]
        public Progress Progress { get; }
    }
}

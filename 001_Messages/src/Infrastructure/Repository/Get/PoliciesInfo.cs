/*
 * Pairs a rules string with a project id as an immutable MessagePack array. The string is stored
 * as passed, with no parsing or checks.
 */
using MessagePack;
using System;

namespace Messages.Infrastructure.Repository.Get
{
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
}

/*
 * Pairs a Vfs object with its project id as an immutable MessagePack array, with VFS at index 0
 * and the id at index 1.
 */
using MessagePack;
using Messages.DataContracts.VFS.Infrastructure;
using System;

namespace Messages.Infrastructure.Repository.Add
{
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
}

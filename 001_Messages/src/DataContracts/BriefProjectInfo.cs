/*
 * Pairs a project's Guid with its name for MessagePack, written as a map under the string keys
 * "id" and "projectName" rather than as an array.
 */
using System;
using MessagePack;

namespace Messages.DataContracts
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class BriefProjectInfo
    {
        public BriefProjectInfo(Guid id, string projectName)
        {
            Id = id;
            ProjectName = projectName;
        }

        [Key("id")]
        public Guid Id { get; set; }

        [Key("projectName")]
        public string ProjectName { get; set; }
    }
}

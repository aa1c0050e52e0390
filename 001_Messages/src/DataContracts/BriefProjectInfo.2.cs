/*
 * Carries a project's id and name, serialized by MessagePack under the string keys "id" and
 * "projectName" rather than integer indexes.
 */
using System;
using MessagePack;

namespace Messages.DataContracts
{
    [MessagePackObject]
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

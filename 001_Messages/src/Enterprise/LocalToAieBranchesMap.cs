/*
 * Links a local branch of a local project to an Aie branch Guid, serialized as a MessagePack map
 * under camel-case keys.
 */
using System;
using MessagePack;

namespace Messages.Enterprise
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class LocalToAieBranchesMap
    {
        [Key("localProjectId")]
        public Guid LocalProjectId { get; set; }

        [Key("localBranchId")]
        public Guid LocalBranchId { get; set; }

        [Key("aieBranchId")]
        public Guid AieBranchId { get; set; }
    }
}

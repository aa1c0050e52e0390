/*
 * Stores AssistantStatistics as a byte payload made by EntitySerializer. FromObject serializes the
 * statistics and ToObject deserializes Data back.
 */
using System;
using Messages.DataContracts.AssistantTips;
using Repository.Common.Entities.Abstract;

namespace Repository.LiteDB.Entities
{
    /// <summary>
    /// The assistant statistics of one branch, keyed by the branch id.
    /// </summary>
    public sealed class AssistantStatisticsEntity : InternalEntity<Guid, byte[]>
    {
        public AssistantStatistics ToObject()
        {
            return EntitySerializer.Deserialize<AssistantStatistics>(Data);
        }

        public static AssistantStatisticsEntity FromObject(AssistantStatistics data, Guid branchId)
        {
            // Using the branch id as Id lets LiteAssistantTipsStorage find and upsert a branch's
            // single record directly by that id.
            return new AssistantStatisticsEntity
            {
                Id = branchId,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

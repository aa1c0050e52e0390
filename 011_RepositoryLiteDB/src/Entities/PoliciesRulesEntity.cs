/*
 * Stores a policy rules string per project: FromObject serializes the string into Data and uses
 * the project id as both Id and ProjectId, so one record exists per project.
 */
using Repository.Common.Entities;
using System;

namespace Repository.LiteDB.Entities
{
    public sealed class PoliciesRulesEntity : PoliciesRulesEntityBase<byte[]>
    {
        public string ToObject()
        {
            return EntitySerializer.Deserialize<string>(Data);
        }

        public static PoliciesRulesEntity FromObject(string data, Guid projectId)
        {
            return new PoliciesRulesEntity()
            {
                Id = projectId,
                ProjectId = projectId,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

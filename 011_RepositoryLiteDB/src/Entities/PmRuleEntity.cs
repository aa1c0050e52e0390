using Messages.DataContracts.GlobalSettings;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public sealed class PmRuleEntity : PmRuleEntityBase<byte[]>
    {
        public PmRule ToObject()
        {
            return EntitySerializer.Deserialize<PmRule>(Data);
        }

        /// <summary>
        /// The rule Id is the record Id, so saving a rule with an existing id replaces it.
        /// </summary>
        public static PmRuleEntity FromObject(PmRule data)
        {
            return new PmRuleEntity
            {
                Id = data.Id,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

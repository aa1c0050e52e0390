/*
 * Stores a PmPattern keyed by its Key, with the whole pattern serialized into Data by
 * EntitySerializer and restored by ToObject.
 */
using Messages.DataContracts;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public sealed class PmPatternEntity : PmRuleEntityBase<byte[]>
    {
        public PmPattern ToObject()
        {
            return EntitySerializer.Deserialize<PmPattern>(Data);
        }

        public static PmPatternEntity FromObject(PmPattern data)
        {
            return new PmPatternEntity()
            {
                Id = data.Key,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

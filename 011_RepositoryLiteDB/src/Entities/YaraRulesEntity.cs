/*
 * Stores a YARA rules string under the fixed DefauiltId, so every save targets the same record;
 * the string is serialized into Data by EntitySerializer.
 */
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public sealed class YaraRulesEntity : YaraRulesEntityBase<byte[]>
    {
        public string ToObject()
        {
            return EntitySerializer.Deserialize<string>(Data);
        }

        public static YaraRulesEntity FromObject(string data)
        {
            return new YaraRulesEntity()
            {
                Id = DefauiltId,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

/*
 * Stores a SAST rules string keyed by the scan application type cast to int, so each ScanAppType
 * holds one record; the string is serialized into Data.
 */
using Messages.DataContracts.Enums;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public sealed class SastRulesEntity : SastRulesEntityBase<byte[]>
    {
        public string ToObject()
        {
            return EntitySerializer.Deserialize<string>(Data);
        }

        public static SastRulesEntity FromObject(string data, ScanAppType type)
        {
            return new SastRulesEntity()
            {
                Id = (int)type,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

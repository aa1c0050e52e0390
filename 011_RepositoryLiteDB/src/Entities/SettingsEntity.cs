/*
 * Stores ScanSettings under their Id, with the whole settings object serialized into Data by
 * EntitySerializer and deserialized back into ScanSettings by ToObject.
 */
using Messages.DataContracts;
using Messages.DataContracts.ScanSettings;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public sealed class SettingsEntity : SettingsEntityBase<byte[]>
    {
        public ScanSettings ToObject()
        {
            return EntitySerializer.Deserialize<ScanSettings>(Data);
        }

        public static SettingsEntity FromObject(ScanSettings data)
        {
            return new SettingsEntity
            {
                Id = data.Id,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

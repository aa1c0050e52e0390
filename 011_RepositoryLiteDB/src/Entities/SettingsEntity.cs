using Messages.DataContracts;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public sealed class SettingsEntity : SettingsEntityBase<byte[]>
    {
        public IScanSettings ToObject()
        {
            return EntitySerializer.Deserialize<IScanSettings>(Data);
        }

        /// <summary>
        /// The Id comes from the settings interface; Data holds the full serialized settings.
        /// </summary>
        public static SettingsEntity FromObject(IScanSettings data)
        {
            return new SettingsEntity
            {
                Id = data.Id,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

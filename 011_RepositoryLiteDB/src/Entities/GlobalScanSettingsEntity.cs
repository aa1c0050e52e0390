using System;
using Messages.DataContracts.GlobalSettings;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public sealed class GlobalScanSettingsEntity : GlobalSettingsEntityBase<byte[]>
    {
        public GlobalScanSettings ToObject()
        {
            return EntitySerializer.Deserialize<GlobalScanSettings>(Data);
        }

        /// <summary>
        /// The settings carry no id of their own, so each record gets a new one.
        /// </summary>
        public static GlobalScanSettingsEntity FromObject(GlobalScanSettings data)
        {
            return new GlobalScanSettingsEntity
            {
                Id = Guid.NewGuid(),
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

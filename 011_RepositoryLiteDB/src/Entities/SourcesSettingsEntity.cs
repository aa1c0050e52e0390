/*
 * Stores SourcesSettings as an EntitySerializer byte payload under the settings' own Id, so
 * LiteGlobalRepository can upsert it, find it or return its raw Data by that id.
 */
using Messages.DataContracts.SourcesSettings;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public sealed class SourcesSettingsEntity : SettingsEntityBase<byte[]>
    {
        public SourcesSettings ToObject()
        {
            return EntitySerializer.Deserialize<SourcesSettings>(Data);
        }

        public static SourcesSettingsEntity FromObject(SourcesSettings data)
        {
            return new SourcesSettingsEntity
            {
                Id = data.Id,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

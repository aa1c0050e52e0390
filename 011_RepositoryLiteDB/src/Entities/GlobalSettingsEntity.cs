/*
 * Wraps GlobalSettings as a stored record: FromObject keeps its Id and serializes the whole object
 * into Data through EntitySerializer, and ToObject deserializes Data back.
 */
using Messages.AI2;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public sealed class GlobalSettingsEntity : GlobalSettingsEntityBase<byte[]>
    {
        public GlobalSettings ToObject()
        {
            return EntitySerializer.Deserialize<GlobalSettings>(Data);
        }

        public static GlobalSettingsEntity FromObject(GlobalSettings data) 
        {
            return new GlobalSettingsEntity()
            {
                Id = data.Id,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

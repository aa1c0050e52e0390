/*
 * Stores a Project by its Id, with the full object serialized into Data through EntitySerializer
 * and deserialized back by ToObject.
 */
using Messages.DataContracts;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public sealed class ProjectEntity : ProjectEntityBase<byte[]>
    {
        public Project ToObject()
        {
            return EntitySerializer.Deserialize<Project>(Data);
        }

        public static ProjectEntity FromObject(Project data)
        {
            return new ProjectEntity
            {
                Id = data.Id,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

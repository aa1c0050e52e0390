/*
 * Stores a Vfs as a serialized Data blob under its Id, copying ScanResultId into its own field;
 * ToObject deserializes the blob.
 */
using Messages.DataContracts.VFS.Infrastructure;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public sealed class VfsEntity : VfsEntityBase<byte[]>
    {
        public Vfs ToObject()
        {
            return EntitySerializer.Deserialize<Vfs>(Data);
        }

        public static VfsEntity FromObject(Vfs entity)
        {
            return new VfsEntity
            {
                Id = entity.Id,
                ScanResultId = entity.ScanResultId,
                Data = EntitySerializer.Serialize(entity)
            };
        }
    }
}

/*
 * Stores a ScanResult as a serialized Data blob under its Id, copying ProjectId into a separate
 * field; ToObject restores the object with EntitySerializer.
 */
using Messages.DataContracts;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public sealed class ScanResultEntity : ScanResultEntityBase<byte[]>
    {
        public ScanResult ToObject()
        {
            return EntitySerializer.Deserialize<ScanResult>(Data);
        }

        public static ScanResultEntity FromObject(ScanResult data)
        {
            return new ScanResultEntity
            {
                Id = data.Id,
                ProjectId = data.ProjectId,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

/*
 * Stores ScanRelatedFiles as a serialized Data blob keyed by its Id, with ProjectId copied out
 * into its own field; ToObject deserializes the blob through EntitySerializer.
 */
using Messages.DataContracts;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public sealed class ScanRelatedFilesEntity : ScanRelatedFilesEntityBase<byte[]>
    {
        public ScanRelatedFiles ToObject()
        {
            return EntitySerializer.Deserialize<ScanRelatedFiles>(Data);
        }

        public static ScanRelatedFilesEntity FromObject(ScanRelatedFiles data)
        {
            return new ScanRelatedFilesEntity
            {
                Id = data.Id,
                ProjectId = data.ProjectId,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

/*
 * Stores a ScanError, the abstract type chosen by the alias, as a serialized Data blob, copying
 * its Id, scan result id and error type into separate fields alongside it.
 */
using Messages.DataContracts;
using Repository.Common.Entities;
using ScanError = Messages.DataContracts.ScanError.Abstract.ScanError;

namespace Repository.LiteDB.Entities
{
    public sealed class ScanErrorEntity : ScanErrorEntityBase<byte[]>
    {
        public ScanError ToObject()
        {
            return EntitySerializer.Deserialize<ScanError>(Data);
        }

        public static ScanErrorEntity FromObject(ScanError data)
        {
            return new ScanErrorEntity
            {
                Id = data.Id,
                ScanResultId = data.ScanResultId,
                ErrorType = data.ErrorType,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

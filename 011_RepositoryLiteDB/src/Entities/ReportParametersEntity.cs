/*
 * Stores UserReportParameters under their long Id, with the whole object serialized into the byte
 * array Data by EntitySerializer; ToObject deserializes it back.
 */
using Messages.DataContracts.Report;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public class ReportParametersEntity : InternalEntity<long, byte[]>
    {
        public UserReportParameters ToObject()
        {
            return EntitySerializer.Deserialize<UserReportParameters>(Data);
        }

        public static ReportParametersEntity FromObject(UserReportParameters data)
        {
            return new ReportParametersEntity()
            {
                Id = data.Id,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

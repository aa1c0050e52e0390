/*
 * Stores a ReportTemplate under its Guid Id, serializing the whole template into the byte array
 * Data with EntitySerializer and restoring it through ToObject.
 */
using Messages.DataContracts;
using Repository.Common.Entities;
using System;

namespace Repository.LiteDB.Entities
{
    public class ReportTemplateEntity : InternalEntity<Guid, byte[]>
    {
        public ReportTemplate ToObject()
        {
            return EntitySerializer.Deserialize<ReportTemplate>(Data);
        }

        public static ReportTemplateEntity FromObject(ReportTemplate data)
        {
            return new ReportTemplateEntity()
            {
                Id = data.Id,
                Data = EntitySerializer.Serialize(data)
            };
        }
    }
}

/*
 * Stores an IssueBase as a serialized Data blob while copying its scan result, type, approval
 * state, level and obsolete-scan fields into fields of their own.
 */
using Messages.DataContracts;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    public sealed class IssueEntity : IssueEntityBase<byte[]>
    {
        public IssueBase ToObject()
        {
            return EntitySerializer.Deserialize<IssueBase>(Data);
        }

        public static IssueEntity FromObject(IssueBase data)
        {
            return new IssueEntity
            {
                Id = data.InternalId,
                ScanResultId = data.ScanResultId,
                IssueType = data.IssueType,
                ApprovalState = data.ApprovalState,
                ObsoleteInScanResultId = data.IsOldInScanResultId,
                Data = EntitySerializer.Serialize(data),
                Level = data.Level
            };
        }
    }
}

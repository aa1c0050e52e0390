/*
 * Wraps an issue entity so that versions can edit its scan result id, issue type, approval state
 * and level as plain properties. The constructor copies these values from the entity, and
 * GetEntity writes them back onto the object returned by the base GetEntity. Changes made between
 * construction and GetEntity therefore reach the returned entity. Unlike VfsWrapper, the
 * constructor reads the entity without a null check.
 */
using Repository.Common.Entities;
using Version = Messages.DataContracts.Version;

namespace Repository.Migration.Wrappers
{
    public sealed class IssueWrapper<TDataType> : DictionaryWrapper<IssueEntityBase<TDataType>, TDataType>
    {
        public System.Guid ScanResultId { get; set; }
        public Messages.DataContracts.Enums.IssueType IssueType { get; set; }
        public Messages.DataContracts.Enums.IssueApprovalState ApprovalState { get; set; }
        public AI.Domain.Issue.IssueLevel Level { get; set; }

        public IssueWrapper(IssueEntityBase<TDataType> entity) : base(entity)
        {
            ScanResultId = entity.ScanResultId;
            IssueType = entity.IssueType;
            ApprovalState = entity.ApprovalState;
            Level = entity.Level;
        }

        public override IssueEntityBase<TDataType> GetEntity()
        {
            IssueEntityBase<TDataType> entity = base.GetEntity();

            entity.ScanResultId = ScanResultId;
            entity.IssueType = IssueType;
            entity.ApprovalState = ApprovalState;
            entity.Level = Level;

            return entity;
        }
    }
}

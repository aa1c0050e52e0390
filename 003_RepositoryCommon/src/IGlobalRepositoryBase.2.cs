/*
 * Declares four events for issue metadata and issue descriptions. Upsert events carry the full
 * IssueBaseMetadata or IssueDescriptionBase in ReadOnlyEventArgs, while delete events carry only
 * the IssueTypeKey.
 */
#region << Using >>

using System;
using Messages.DataContracts.Description;
using Messages.DataContracts.Description.Abstract;
using Utilities.Common;

#endregion

namespace Repository.Common
{
    public interface IGlobalRepositoryBase
    {
        event EventHandler<ReadOnlyEventArgs<IssueBaseMetadata>> IssueMetadataUpserted;
        event EventHandler<ReadOnlyEventArgs<IssueTypeKey>> IssueMetadataDeleted;
        event EventHandler<ReadOnlyEventArgs<IssueDescriptionBase>> IssueDescriptionUpserted;
        event EventHandler<ReadOnlyEventArgs<IssueTypeKey>> IssueDescriptionDeleted;
    }
}

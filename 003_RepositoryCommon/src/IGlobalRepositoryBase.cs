/*
 * Declares two events for watching issue metadata change: one carries the upserted metadata, the
 * other only the type key of the deleted metadata.
 */
using System;
using Messages.DataContracts.Description;
using Messages.DataContracts.Description.Abstract;
using Utilities.Common;

namespace Repository.Common
{
    public interface IGlobalRepositoryBase
    {
        event EventHandler<ReadOnlyEventArgs<IssueBaseMetadata>> IssueMetadataUpserted;

        event EventHandler<ReadOnlyEventArgs<IssueTypeKey>> IssueMetadataDeleted;
    }
}

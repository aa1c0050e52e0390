/*
 * Pairs a scan error id with a project id in an immutable object that has no serialization
 * attributes.
 */
using System;

namespace Messages.Infrastructure.Repository.Get
{
    public sealed class GetScanErrorInfo
    {
        public GetScanErrorInfo(Guid scanErrorId, Guid projectId)
        {
            ScanErrorId = scanErrorId;
            ProjectId = projectId;
        }

        public Guid ScanErrorId { get; }

        public Guid ProjectId { get; }
    }
}

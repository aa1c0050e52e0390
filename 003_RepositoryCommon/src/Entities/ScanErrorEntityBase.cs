/*
 * Guid-keyed error payload tied to a ScanResultId, with ErrorType kept outside Data.
 */
using System;
using Repository.Common.Entities.Abstract;

namespace Repository.Common.Entities
{
    public class ScanErrorEntityBase<T>: InternalEntity<Guid, T>
    {
        public Guid ScanResultId { get; set; }
        public string ErrorType { get; set; }
    }
}

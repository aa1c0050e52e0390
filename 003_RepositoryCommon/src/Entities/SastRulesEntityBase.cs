/*
 * Payload wrapper keyed by an int Id rather than a Guid.
 */
using Repository.Common.Entities.Abstract;

namespace Repository.Common.Entities
{
    public class SastRulesEntityBase<T> : InternalEntity<int, T>
    {
    }
}

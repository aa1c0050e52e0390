/*
 * Maps IssueStatistic to and from an entity whose fields are stored directly, with no serialized
 * blob; the class is internal and implements IConvertableEntity for IssueStatistic.
 */
using Messages.DataContracts;
using Repository.Common.Entities;

namespace Repository.LiteDB.Entities
{
    internal sealed class IssueStatisticEntity : IssueStatisticEntityBase, IConvertableEntity<IssueStatistic>
    {
        public IssueStatistic ToObject()
        {
            // Id, scan result, class, type and level go through the constructor; State,
            // IsSuppressed and Count are set afterwards by the initializer.
            return new IssueStatistic(Id, ScanResultId, Class, Type, Level)
            {
                State = State,
                IsSuppressed = IsSuppressed,
                Count = Count
            };
        }

        public static IssueStatisticEntity FromObject(IssueStatistic data)
        {
            return new IssueStatisticEntity
            {
                Id = data.Id,
                ScanResultId = data.ScanResultId,
                Class = data.Class,
                Type = data.Type,
                Level = data.Level,
                State = data.State,
                IsSuppressed = data.IsSuppressed,
                Count = data.Count
            };
        }
    }
}

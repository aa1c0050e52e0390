/*
 * Wraps the Yara rules entity with string data, and Data reads and writes the base _data field
 * directly.
 */
using Repository.Common.Entities;
using Version = Messages.DataContracts.Version;

namespace Repository.Migration.Wrappers
{
    public sealed class YaraRulesWrapper<TDataType> : WrapperBase<YaraRulesEntityBase<TDataType>, string, TDataType>
    {
        public string Data { get => _data; set => _data = value; }

        public YaraRulesWrapper(YaraRulesEntityBase<TDataType> entity) : base(entity)
        {
        }
    }
}

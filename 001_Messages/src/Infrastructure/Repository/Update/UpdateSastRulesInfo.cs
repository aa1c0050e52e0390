/*
 * Pairs a ScanAppType with a rules string as an immutable MessagePack array. The string is stored
 * as passed, without parsing.
 */
using MessagePack;
using Messages.DataContracts.Enums;

namespace Messages.Infrastructure.Repository.Update
{
    [MessagePackObject]
    public sealed class UpdateSastRulesInfo
    {
        [SerializationConstructor]
        public UpdateSastRulesInfo(ScanAppType type, string rules)
        {
            Type = type;
            Rules = rules;
        }

        [Key(0)]
        public ScanAppType Type { get; }

        [Key(1)]
        public string Rules { get; }
    }
}

/*
 * Abstract MessagePack contract holding a header and a description. Both are set once in the
 * constructor and serialized under the string keys "header" and "description".
 */
using MessagePack;

namespace Messages.DataContracts
{
    [MessagePackObject]
    public abstract class DescriptionBaseValue
    {
        public DescriptionBaseValue(string header, string description)
        {
            Header = header;
            Description = description;
        }

        [Key("header")]
        public string Header { get; }
        [Key("description")]
        public string Description { get; }
    }
}

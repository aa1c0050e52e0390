/*
 * Base for localized description values: a read-only header and description, set once by derived
 * constructors and keyed in lowercase for MessagePack.
 */
using MessagePack;

namespace Messages.DataContracts.Description.Abstract;

[MessagePackObject]
public abstract class DescriptionBaseValue
{
    protected DescriptionBaseValue(string header, string description)
    {
        Header = header;
        Description = description;
    }

    [Key("header")]
    public string Header { get; }

    [Key("description")]
    public string Description { get; }
}

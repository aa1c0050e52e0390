/*
 * Localized description text whose HTML form is fixed by the constructor. Its Markdown form is
 * settable and is not a constructor parameter.
 */
using MessagePack;
using Messages.DataContracts.Description.Abstract;

namespace Messages.DataContracts.Description.DescriptionValue;

[MessagePackObject]
public sealed class DescriptionValue : DescriptionBaseValue
{
    [SerializationConstructor]
    public DescriptionValue(string header, string description, string html)
        : base(header, description)
    {
        Html = html;
    }

    [Key("html")]
    public string Html { get; }

    [Key("markdown")]
    public string Markdown { get; set; }
}

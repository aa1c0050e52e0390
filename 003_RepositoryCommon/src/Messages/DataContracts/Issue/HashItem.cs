namespace Messages.DataContracts.Issue;

/// <summary>
/// An issue hash with its record id, as DiscardedHashEntity stores it.
/// </summary>
public class HashItem
{
    public HashItem(Guid id, string value)
    {
        Id = id;
        Value = value;
    }

    public Guid Id { get; }

    public string Value { get; }
}

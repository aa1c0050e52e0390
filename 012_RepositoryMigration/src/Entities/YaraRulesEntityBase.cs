namespace Repository.Common.Entities;

/// <summary>
/// The Yara rule set: Guid-keyed, and kept as a single record under DefauiltId.
/// </summary>
public class YaraRulesEntityBase<T> : InternalEntity<Guid, T>
{
    public static readonly Guid DefauiltId = new("8a1d7c5e-3f0b-4b6e-9c2a-5d4e6f7a8b9c");
}

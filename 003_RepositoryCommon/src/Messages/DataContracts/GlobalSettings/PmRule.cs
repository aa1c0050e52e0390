namespace Messages.DataContracts.GlobalSettings;

/// <summary>
/// A pattern-matching rule, keyed by a string id (see PmRuleEntityBase).
/// </summary>
public class PmRule
{
}

namespace AI.Domain.PmRuleVulnTypes;

/// <summary>
/// A vulnerability type that PM rules refer to, as IPmRuleVulnTypesRepository stores it.
/// </summary>
public class PmRuleVulnType
{
}

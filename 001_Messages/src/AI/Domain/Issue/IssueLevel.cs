namespace AI.Domain.Issue
{
    /// <summary>
    /// Severity of an issue; a higher value is more severe, so the highest level of a set is its
    /// maximum. Unknown is a level that could not be read, None an issue without a level.
    /// </summary>
    public enum IssueLevel : byte
    {
        Unknown = 0,
        None = 1,
        Potential = 2,
        Low = 3,
        Medium = 4,
        High = 5,
        Critical = 6,
    }
}

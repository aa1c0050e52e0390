namespace Messages.DataContracts
{
    /// <summary>
    /// The issue tracker a ticket lives in; it picks the class of a ticket link.
    /// </summary>
    public enum TrackerType
    {
        Jira = 0,
        Tfs,
        Youtrack,
    }
}

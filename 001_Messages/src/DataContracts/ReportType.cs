namespace Messages.DataContracts
{
    /// <summary>
    /// The kind of a report template: the report names the agent's --report option accepts, All
    /// for every report, and UserDefined (None) for a template named by the user.
    /// </summary>
    public enum ReportType
    {
        None = 0,
        UserDefined = None,
        All,
        PlainReport,
        Html,
        Xml,
        Json,
        Gitlab,
        Md,
        Sarif,
        AutoCheck,
        Nist,
        Oud4,
        Owasp,
        Owaspm,
        Pcidss,
        Sans,
    }
}

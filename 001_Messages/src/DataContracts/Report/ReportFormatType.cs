namespace Messages.DataContracts.Report
{
    /// <summary>
    /// The file format a user's report is exported in.
    /// </summary>
    public enum ReportFormatType
    {
        Html = 0,
    }
}

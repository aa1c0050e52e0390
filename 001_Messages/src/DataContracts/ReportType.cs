namespace Messages.DataContracts
{
    /// <summary>
    /// The kind of a report template. The messages only carry the value; no code here names one.
    /// </summary>
    public enum ReportType
    {
    }
}

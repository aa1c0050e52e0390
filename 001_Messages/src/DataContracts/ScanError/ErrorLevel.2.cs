namespace Messages.DataContracts.ScanError
{
    /// <summary>
    /// Represents severity of <see cref="ScanProblemInfo"/>.
    /// Keep in sync with <see cref="LogLevel"/>.
    /// </summary>
    public enum ErrorLevel : byte
    {
        /// <summary>
        /// No explicit numbers: values run from Error 0 to Trace 4, so a smaller value is more
        /// severe.
        /// </summary>
        Error,
        Warn,
        Info,
        Debug,
        Trace
    }
}

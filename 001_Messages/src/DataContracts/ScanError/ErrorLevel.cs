namespace Messages.DataContracts.ScanError
{
    /// <summary>
    /// Stored as a byte, with Error at 0 and Trace at 4, so keep the order.
    /// </summary>
    public enum ErrorLevel : byte
    {
        Error,
        Warn,
        Info,
        Debug,
        Trace,

        /// <summary>
        /// The scan agent's names: Critical is its most severe level, Warning its Warn.
        /// </summary>
        Critical = Error,
        Warning = Warn
    }
}

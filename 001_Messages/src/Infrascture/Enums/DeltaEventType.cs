namespace Messages.Infrascture.Enums
{
    /// <summary>
    /// Byte-backed, so Scan is zero and the default.
    /// </summary>
    public enum DeltaEventType : byte
    {
        /// <summary>
        /// Delta scan
        /// </summary>
        Scan,
        /// <summary>
        /// Issue state delta
        /// </summary>
        IssueState
    }
}

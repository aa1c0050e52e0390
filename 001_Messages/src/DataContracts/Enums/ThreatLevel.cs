namespace Messages.DataContracts.Enums
{
    /// <summary>
    /// The highest level among a scan's issues; NONE when it has none.
    /// </summary>
    public enum ThreatLevel
    {
        NONE = 0,
        POTENTIAL,
        LOW,
        MEDIUM,
        HIGH,
    }
}

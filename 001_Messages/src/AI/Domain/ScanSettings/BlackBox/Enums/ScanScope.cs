namespace AI.Domain.ScanSettings.BlackBox.Enums
{
    /// <summary>
    /// Which links the black-box crawler follows from the site it starts at.
    /// </summary>
    public enum ScanScope
    {
        Folder = 0,
        ApplyExclusivelyToScanRoot,
        Lvl1Subdomains,
        AllLinksInExternalDomains,
    }
}

namespace AI.Domain.ScanSettings.Enums
{
    /// <summary>
    /// Java8 is the later name of v1_8.
    /// </summary>
    public enum JavaVersions
    {
        v1_8 = 0,
        v1_11 = 1,

        Java8 = v1_8,
    }
}

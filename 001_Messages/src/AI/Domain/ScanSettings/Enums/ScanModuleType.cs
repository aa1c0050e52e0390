namespace AI.Domain.ScanSettings.Enums
{
    /// <summary>
    /// The scan modules a project can select. Taint is the settings file's name for SastTaint.
    /// </summary>
    public enum ScanModuleType
    {
        SastTaint = 0,
        SastPmA,
        Sca,
        DependencyCheck,
        Configurations,
        BlackBox,
        Express,
        Wizard,

        Taint = SastTaint,
    }
}

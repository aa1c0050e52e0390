/*
 * Lists the scan modules with explicit numbers, so their numeric form stays fixed.
 */
namespace Messages.DataContracts.Enums
{
    public enum ScanModuleType
    {
        VulnerableSourceCode = 0,
        DataFlowAnalysis = 1,
        PatternMatching = 2,
        Components = 3,
        Configuration = 4,
        BlackBox = 5
    }
}

/*
 * Placeholder tokens wrapped in percent signs for the scan target and temp locations.
 */
namespace Messages.Contstans
{
    public static class VFSConstants
    {
        public const string ScanTarget = "%scanTarget%";
        public const string Temp = "%temp%";
    }
}

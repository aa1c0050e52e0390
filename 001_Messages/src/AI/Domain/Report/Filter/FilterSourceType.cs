using System;

namespace AI.Domain.Report.Filter
{
    /// <summary>
    /// The sources of issues a report shows; modules combine their sources as flags.
    /// </summary>
    [Flags]
    public enum FilterSourceType
    {
        Unspecified = 0,
        Sast = 1 << 0,
        Pm = 1 << 1,
        OpenSource = 1 << 2,
        Sca = 1 << 3,
        Configs = 1 << 4,
        BlackBox = 1 << 5,
    }
}

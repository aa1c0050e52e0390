namespace AI.Domain.Report.Filter
{
    public class ReportFilter
    {
        /// <summary>
        /// The filter of a report that nobody narrowed: issues of every source.
        /// </summary>
        public static ReportFilter Default => new()
        {
            SourceType = FilterSourceType.Sast | FilterSourceType.Pm | FilterSourceType.OpenSource
                         | FilterSourceType.Sca | FilterSourceType.Configs | FilterSourceType.BlackBox
        };

        public FilterSourceType SourceType { get; set; }
    }
}

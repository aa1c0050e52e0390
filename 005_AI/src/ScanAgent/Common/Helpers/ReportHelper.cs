using System;
using System.Collections.Generic;
using Messages.DataContracts;

namespace AI.ScanAgent.Common.Helpers
{
    public static class ReportHelper
    {
        /// <summary>
        /// The report type of each name, ignoring case; a name that is no report type is a
        /// user-defined report.
        /// </summary>
        public static List<ReportType> GetReportTypes(IReadOnlyCollection<string> reports)
        {
            var types = new List<ReportType>();
            foreach (var report in reports ?? Array.Empty<string>())
            {
                var type = !int.TryParse(report, out _) && Enum.TryParse(report, true, out ReportType parsed) ? parsed : ReportType.UserDefined;
                if (!types.Contains(type))
                    types.Add(type);
            }

            return types;
        }
    }

    public static class ProgressFormatHelper
    {
        public static string FormatProgress(int progress) => $"{progress}%";
    }
}

/*
 * Matches paths whose file name contains a date of the form dddd-dd-dd older than the configured
 * number of days. A zero or negative day count disables matching.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System;

namespace Utilities.Common
{
    public sealed class OldFileFilter : IFileFilter
    {
        private readonly int _days;
        private readonly Regex _fileNameRegex = new(@"(\d{4}-\d{2}-\d{2}).*", RegexOptions.Compiled);


        public OldFileFilter(int days)
        {
            _days = days;
        }


        public bool Match(string path)
        {
            if (_days <= 0)
                return false;

            string fileName = Path.GetFileName(path);
            Match match = _fileNameRegex.Match(fileName);
            if (!match.Success)
                return false;

            // Group 1 is the first date-like text in the name, parsed with the current culture.
            // Text that is not a valid date makes the file not match.
            if (!DateTime.TryParse(match.Groups.Values.Skip(1).First().Value, out DateTime fileDate))
                return false;

            // The parsed date has no time part and is compared with today's local date, so a file
            // exactly _days old does not yet match.
            return fileDate.AddDays(_days) < DateTime.Now.Date;
        }
    }
}

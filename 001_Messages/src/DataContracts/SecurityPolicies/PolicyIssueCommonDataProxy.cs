/*
 * Plain data shapes that pair an issue's entry-point text segment with an exploit proxy holding a
 * sequence of parameter strings.
 */
using System.Collections.Generic;
using Messages.DataContracts.Issue;

namespace Messages.DataContracts.SecurityPolicies
{
    public sealed class PolicyIssueCommonDataProxy
    {
        public TextSegment EntryPoint { get; set; }
        public ExploitProxy Exploit { get; set; }
    }

    public sealed class ExploitProxy
    {
        public IEnumerable<string> Parameters { get; set; }
    }
}

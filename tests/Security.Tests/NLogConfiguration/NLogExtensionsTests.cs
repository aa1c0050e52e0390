/*
 * Checks that GetAllRules flattens a logging configuration's rule tree level by level, and that a
 * configuration without rules gives an empty sequence.
 */
using NLog.Config;
using NLog.Configuration;

namespace Security.Tests.NLogConfiguration;

public class NLogExtensionsTests
{
    [Fact]
    public void GetAllRules_ListsEveryRuleBreadthFirst()
    {
        var configuration = new LoggingConfiguration();
        var first = new LoggingRule("first");
        var second = new LoggingRule("second");
        var child = new LoggingRule("child");
        var grandChild = new LoggingRule("grandChild");
        child.ChildRules.Add(grandChild);
        first.ChildRules.Add(child);
        configuration.LoggingRules.Add(first);
        configuration.LoggingRules.Add(second);

        // Breadth-first order puts the two top-level rules first, then child at the second level
        // and grandChild at the third.
        Assert.Equal(new[] { first, second, child, grandChild }, configuration.GetAllRules());
        Assert.Empty(new LoggingConfiguration().GetAllRules());
    }
}

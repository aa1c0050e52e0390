/*
 * Tests the shared logger helpers against RecordingLogger, which keeps each formatted line with
 * its level and reports levels below MinLevel as disabled. ConfiguredMicrosoftLogger prefixes user
 * actions and carries properties into clones. LoggerMessageWrapper formats each message through a
 * pattern, and Dump writes an object as JSON at Trace level.
 */
using Logger.Common;
using Microsoft.Extensions.Logging;
using Utilities.Serialization.Json.Attributes;

namespace Security.Tests.LoggerCommon;

public class LoggerTests
{
    private sealed class RecordingLogger : ILogger
    {
        public LogLevel MinLevel { get; init; } = LogLevel.Trace;
        public List<(LogLevel Level, string Text)> Lines { get; } = new();

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            => Lines.Add((logLevel, formatter(state, exception)));

        public bool IsEnabled(LogLevel logLevel) => logLevel >= MinLevel;

        public IDisposable BeginScope<TState>(TState state) => null;
    }

    /// <summary>
    /// Password carries JsonTraceIgnore, so Dump must leave it out of the JSON.
    /// </summary>
    private sealed class Credentials
    {
        public string User { get; set; }

        [JsonTraceIgnore]
        public string Password { get; set; }
    }

    [Fact]
    public void ConfiguredLogger_LogsUserActionsWithPrefix_AndClonesProperties()
    {
        var inner = new RecordingLogger();
        var logger = new ConfiguredMicrosoftLogger(inner, "UA:");
        logger.SetProperty("job", "scan");

        logger.UserAction("login");
        var clone = logger.Clone("child");
        // The clone still reads scan after this change, so properties are copied when Clone is
        // called rather than shared.
        logger.SetProperty("job", "changed");

        Assert.Equal((LogLevel.Information, "UA:login"), Assert.Single(inner.Lines));
        Assert.Equal("scan", clone.TryGetProperty("job"));
        Assert.Null(clone.TryGetProperty("missing"));
        Assert.Throws<ArgumentNullException>(() => new ConfiguredMicrosoftLogger(null));
    }

    [Fact]
    public void MessageWrapper_WrapsEveryMessage()
    {
        var inner = new RecordingLogger();

        new LoggerMessageWrapper(inner, "[agent] {0}").LogWarning("disk full");

        Assert.Equal((LogLevel.Warning, "[agent] disk full"), Assert.Single(inner.Lines));
    }

    [Fact]
    public void Dump_TracesJsonWithoutIgnoredMembers_OnlyWhenTraceIsOn()
    {
        var inner = new RecordingLogger();
        var data = new Credentials { User = "admin", Password = "hunter2" };

        inner.Dump(data);
        // A logger whose minimum level is Debug records nothing from Dump, since Dump writes only
        // when Trace is enabled.
        new RecordingLogger { MinLevel = LogLevel.Debug }.Dump(data);

        var line = Assert.Single(inner.Lines);
        Assert.Equal(LogLevel.Trace, line.Level);
        Assert.Contains("\"User\":\"admin\"", line.Text);
        Assert.DoesNotContain("hunter2", line.Text);
        // A blank message template is refused with ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => inner.Dump(" ", data));
    }

    [Fact]
    public void Clone_KeepsTheUserActionPrefix_AndDumpFillsThePlaceholders()
    {
        var inner = new RecordingLogger();

        new ConfiguredMicrosoftLogger(inner, "UA:").Clone("request").UserAction("logout");
        // The extra argument 7 fills {Id} and the object's JSON fills {Json}. Password does not
        // appear in that JSON.
        inner.Dump("Scan {Id}: {Json}", new Credentials { User = "admin" }, 7);

        Assert.Equal(new[] { "UA:logout", "Scan 7: {\"User\":\"admin\"}" }, inner.Lines.Select(l => l.Text));
    }
}

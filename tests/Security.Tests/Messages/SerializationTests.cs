/*
 * Round-trips the issue, description, metadata and scan-error contracts through Newtonsoft.Json
 * and MessagePack and checks that each copy keeps its concrete type and values. ThroughJson and
 * ThroughMessagePack read back as the declared type, so arrays typed by a base class test whether
 * the serializers restore the subclass. Other tests check that an issue's Id is a hash of the
 * finding, that enums are written by name, and that unknown error type names are refused.
 */
using AI.Domain.Issue;
using AI.Domain.Scan.Enums;
using MessagePack;
using Messages.AI3;
using Messages.AI3.ScanError.ErrorDetails;
using Messages.DataContracts.Description;
using Messages.DataContracts.Description.Abstract;
using Messages.DataContracts.Description.DescriptionValue;
using Messages.DataContracts.Enums;
using Messages.DataContracts.ErrorInfo;
using Messages.DataContracts.Errors;
using Messages.DataContracts.Errors.Abstract;
using Messages.DataContracts.Issue;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;
using ScanError = Messages.DataContracts.ScanError.Abstract.ScanError;

namespace Security.Tests.Messages;

public class SerializationTests
{
    /// <summary>
    /// Reads back as T, the static type given, so a base-typed value must carry enough in its
    /// serialized form for the subclass to be restored.
    /// </summary>
    private static T ThroughJson<T>(T value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));

    private static T ThroughMessagePack<T>(T value) => MessagePackSerializer.Deserialize<T>(MessagePackSerializer.Serialize(value));

    /// <summary>
    /// Builds one issue of each of four kinds. Each call creates new objects, so a test can change
    /// them without affecting another call.
    /// </summary>
    private static IssueBase[] Issues() =>
    [
        new IssueVulnerability
        {
            Type = "SQL Injection", Level = IssueLevel.High, Function = "query",
            VulnerableExpression = new TextSegment { File = "src/Db.java", Value = "exec(q)", BeginLine = 12, EndLine = 12 },
            EntryPoint = new TextSegment { File = "src/Web.java", Value = "get(id)", BeginLine = 3, EndLine = 3 },
            Exploit = new IssueExploitData { Text = "GET /?id=1'", Parameters = new Dictionary<string, string> { ["id"] = "1'" } },
        },
        new IssueConfiguration { Type = "Debug", Level = IssueLevel.Low, Function = "debug", ExistingValue = "true", RecommendedValue = "false" },
        new IssuePygrep { Type = "Hardcoded", TargetRule = "rule-1", VulnerableExpression = new TextSegment { File = "a.py", Value = "key='x'" } },
        new IssueSca { Type = "CVE", ComponentName = "lib", ComponentVersion = "1.0" },
    ];

    [Fact]
    public void Issues_RoundTripAsTheirOwnClasses_WithTheSameHashId()
    {
        var issues = Issues();
        // These two changes check that IgnoreLineNumbersOnDiff and an explicitly set Id survive
        // both serializers.
        issues[0].IgnoreLineNumbersOnDiff = true;
        issues[1].Id = "STORED-ID";

        foreach (var copy in new[] { ThroughJson(issues), ThroughMessagePack(issues) })
        {
            Assert.Equal(issues.Select(x => x.GetType()), copy.Select(x => x.GetType()));
            Assert.Equal(issues.Select(x => x.Id), copy.Select(x => x.Id));
            Assert.Equal(issues.Select(x => x.InternalId), copy.Select(x => x.InternalId));
            Assert.Equal(issues, copy);
        }

        var vulnerability = (IssueVulnerability)ThroughMessagePack(issues)[0];
        Assert.Equal("1'", vulnerability.Exploit.Parameters["id"]);
        Assert.Equal(issues[0].PrimaryFile, vulnerability.PrimaryFile);
    }

    [Fact]
    public void IssueId_IsTheHashOfTheFinding_AndChangesWithIt()
    {
        var first = (IssueVulnerability)Issues()[0];
        var second = (IssueVulnerability)Issues()[0];
        // Two issues built from the same data share an Id but get different InternalId values.
        Assert.Equal(first.Id, second.Id);
        Assert.NotEqual(first.InternalId, second.InternalId);

        second.VulnerableExpression = new TextSegment { File = "src/Db.java", Value = "exec(q)", BeginLine = 20, EndLine = 20 };
        Assert.NotEqual(first.Id, second.Id);

        first.IgnoreLineNumbersOnDiff = second.IgnoreLineNumbersOnDiff = true;
        Assert.Equal(first.Id, second.Id);
    }

    [Fact]
    public void DescriptionsAndMetadata_RoundTripThroughTheirBaseTypes()
    {
        IssueDescriptionBase[] descriptions =
        [
            new IssueDescription("Vulnerability-Xss", IssueType.Vulnerability,
                new Dictionary<int, DescriptionValue> { [1033] = new DescriptionValue("XSS", "text", "<p>text</p>") }),
        ];
        IssueBaseMetadata[] metadata = [new IssueMetadata("Vulnerability-Xss", IssueType.Vulnerability, IssueLevel.Medium, "79", "A7", "6.5.7", "SI-10")];

        foreach (var copy in new[] { ThroughJson(descriptions), ThroughMessagePack(descriptions) })
        {
            var description = Assert.IsType<IssueDescription>(Assert.Single(copy));
            // Only key 1033 is stored, yet reading 1049 also gives the XSS header, so a missing
            // key falls back to a stored value.
            Assert.Equal("XSS", description[1033].Header);
            Assert.Equal("XSS", description[1049].Header);
        }

        foreach (var copy in new[] { ThroughJson(metadata), ThroughMessagePack(metadata) })
        {
            var item = Assert.IsType<IssueMetadata>(Assert.Single(copy));
            Assert.Equal(("79", IssueLevel.Medium), (item.CweId, item.Level));
        }
    }

    [Fact]
    public void ScanErrorCreate_BuildsTheTypedError_ThatRoundTrips()
    {
        var error = new FileNotFoundError("x", "src/a.cs", 1, 1, 2, 5, "missing");
        var scanResultId = Guid.NewGuid();

        // ErrorInfo.Create with ScanError.Create, and the direct ScanError.Create, take the same
        // data in different orders. Both give the same Hash but distinct Ids, so Hash follows the
        // content while Id differs per error.
        var info = ErrorInfo.Create(typeof(FileNotFoundError), error, "not found", isCritical: true, "src/a.cs", ErrorLevel.Warn);
        var fromInfo = ScanError.Create(info, scanResultId, Stage.Scan, WorkType.Scan);
        var direct = ScanError.Create(typeof(FileNotFoundError), error, scanResultId, "not found", Stage.Scan, WorkType.Scan, "src/a.cs", true, ErrorLevel.Warn);

        Assert.IsType<ErrorInfo<FileNotFoundError>>(info);
        var typed = Assert.IsType<ScanError<FileNotFoundError>>(fromInfo);
        // The typed error holds the very object passed in, not a copy.
        Assert.Same(error, typed.Error);
        Assert.Equal(("FileNotFoundError", ErrorLevel.Warn, true), (typed.ErrorType, typed.Level, typed.IsCritical));
        Assert.Equal(direct.Hash, fromInfo.Hash);
        Assert.NotEqual(direct.Id, fromInfo.Id);

        foreach (var copy in new[] { ThroughJson(fromInfo), ThroughMessagePack(fromInfo) })
        {
            var back = Assert.IsType<ScanError<FileNotFoundError>>(copy);
            Assert.Equal(fromInfo.Hash, back.Hash);
            // After a round trip the error is a new object, so it is compared through its
            // IEquatable<ErrorBase> equality rather than by reference.
            Assert.True(((IEquatable<ErrorBase>)error).Equals(back.Error));
        }
    }

    [Fact]
    public void Enums_AreWrittenByTheNamesTheirTypesDeclare()
    {
        // The scan error writes its level as "Error" under the camel-cased key level, while the
        // fingerprint metadata writes its type under IssueType.
        var error = ScanError.Create(typeof(FileNotFoundError), new FileNotFoundError("x", "f", 0, 0, 0, 0, "m"), Guid.NewGuid(), "m", Stage.Scan, WorkType.Scan, "f", true, ErrorLevel.Error);
        var metadata = new IssueFingerprintMetadata("k", IssueType.Fingerprint, IssueLevel.Low, "lib", "CVE-1", "79", null, null);
        var issue = new IssueSca { Type = "CVE", ApprovalState = IssueApprovalState.Discard };

        var json = JsonConvert.SerializeObject(new object[] { error, metadata });

        Assert.Contains("\"level\":\"Error\"", json);
        Assert.Contains("\"IssueType\":\"Fingerprint\"", json);
        // The local store (LiteDB) writes an issue's enums by name.
        Assert.Equal("Discard", LiteDB.BsonMapper.Global.ToDocument(issue)["ApprovalState"].AsString);
    }

    [Fact]
    public void UnknownErrorTypeName_IsRefused_ByTheFactoriesAndTheReader()
    {
        // The generic type is FileNotFoundError but the stored type name is NoSuchError, and
        // ScanError.Create refuses that unknown name with ArgumentException.
        var unknown = new ErrorInfo<FileNotFoundError>("NoSuchError", new FileNotFoundError("x", "f", 0, 0, 0, 0, "m"), "m", false);

        Assert.Throws<ArgumentException>(() => ScanError.Create(unknown, Guid.NewGuid(), Stage.Scan, WorkType.Scan));
        // A type that is not an error, string here, is refused as well.
        Assert.Throws<ArgumentException>(() => ErrorInfo.Create(typeof(string), "error", "m", false));
        // The JSON reader chooses the concrete class from errorType, and an unknown name fails
        // with a message that names it.
        var ex = Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<ScanError>("{\"errorType\":\"NoSuchError\"}"));
        Assert.Contains("NoSuchError", ex.Message);
    }

    [Fact]
    public void NullIssue_InAList_DoesNotShiftTheNextOne_ThroughMessagePack()
    {
        // The null first element must keep its slot, so the IssueSca after it comes back at index
        // 1 and as its own type.
        var copy = ThroughMessagePack(new[] { null, Issues()[3] });

        Assert.Null(copy[0]);
        Assert.IsType<IssueSca>(copy[1]);
    }

    [Fact]
    public void ErrorSpans_KeepTheirEnd_ThroughBothSerializers()
    {
        // All four span numbers must come back in place through JSON; for MessagePack, the end
        // line and end column are checked.
        var syntax = ThroughJson(new SyntaxErrorDto("a.py", 1, 2, 3, 4, "x", "y", "m"));
        var pattern = ThroughJson(new PatternErrorDto("k", "p", 1, 2, 3, 4, "m"));
        var error = ThroughMessagePack(new global::Messages.Errors.SyntaxError("a.py", 1, 2, 3, 4, "x", "y", "m"));

        Assert.Equal((1, 2, 3, 4), (syntax.Line, syntax.Column, syntax.EndLine, syntax.EndColumn));
        Assert.Equal((1, 2, 3, 4), (pattern.Line, pattern.Column, pattern.EndLine, pattern.EndColumn));
        Assert.Equal((3, 4), (error.EndLine, error.EndColumn));
    }

    [Fact]
    public void BlackBoxIssueTypeKey_FindsItself()
    {
        // The lookup key differs in case from the stored one, so black-box keys compare their
        // names without regard to case.
        var keys = new HashSet<IssueTypeKey> { new("Xss", IssueType.BlackBox) };

        Assert.Contains(new IssueTypeKey("xss", IssueType.BlackBox), keys);
    }
}

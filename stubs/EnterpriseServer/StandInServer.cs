// Stand-in for the analysis server (see Program.cs): routes, token check and the scan simulation.
using System.IdentityModel.Tokens.Jwt;
using System.IO.Compression;
using System.Security.Claims;
using System.Text;
using AI.Domain.API.Error;
using AI.Domain.Scan.Enums;
using AI.Domain.ScanScheduler;
using AI.Enterprise.API.Client.ScanScheduler;
using AI.Enterprise.Contracts.ApiException;
using AI.Enterprise.Models.License;
using AI.Enterprise.Models.Project;
using AI.Enterprise.Models.ProjectWizard;
using AI.Enterprise.Models.Report;
using AI.Enterprise.Models.Scan.Error;
using AI.Enterprise.Models.ScanResult;
using AI.Enterprise.Models.ScanScheduler;
using AI.Enterprise.Models.ScanSettings;
using AI.Enterprise.Models.Tags;
using AI.Enterprise.Notifications.Messages.Scan;
using Messages.DataContracts;
using Messages.DataContracts.Enums;
using Microsoft.AspNetCore.SignalR;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace EnterpriseServer;

public static class StandInServer
{
    private static readonly JsonSerializerSettings JsonSettings = new() { Converters = { new StringEnumConverter() } };

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.AddSignalR();
        builder.Services.AddSingleton(new State(builder.Configuration));

        var app = builder.Build();
        var state = app.Services.GetRequiredService<State>();
        var hub = app.Services.GetRequiredService<IHubContext<NotificationsHub>>();

        app.Use(async (context, next) =>
        {
            var path = context.Request.Path.Value ?? string.Empty;
            var bearer = context.Request.Headers.Authorization.ToString().Replace("Bearer ", string.Empty);
            if (path.StartsWith("/api/auth") || state.IsIssued(bearer) || state.IsIssued(context.Request.Query["access_token"]))
                await next();
            else
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        });
        app.MapHub<NotificationsHub>("/hubs/notifications");

        app.MapPost("/api/auth/accessToken", (HttpRequest request) =>
            request.Headers["Access-Token"] == state.AccessToken ? Json(state.IssueToken()) : Results.Unauthorized());

        app.MapGet("/api/update/isVersionAllowed", (string clientType, string version) =>
            clientType != "aisa" ? Error(ApiErrorType.ClientTypeIsNotExist, 400) : Json(state.AllowedVersions.Contains(version)));

        app.MapGet("/api/license", () => Json(new EnterpriseLicenseModel
        {
            // Always refused: the licence has expired and names no language.
            CurrentDate = DateTime.UtcNow.Date,
            EndDate = DateTime.UtcNow.Date.AddDays(-1),
        }));

        app.MapGet("/api/projects/name/{name}", (string name) =>
            state.FindProject(name) is { } project ? Json(project.Model) : Error(ApiErrorType.ProjectNameNotFound, 404));
        app.MapGet("/api/projects/{id:guid}", (Guid id) => Json(state.GetProject(id)?.Model));
        app.MapGet("/api/projects/{id:guid}/settings", (Guid id) => WithProject(state, id, project => Json(project.Settings.CommonSettings)));
        app.MapPost("/api/projects", async (HttpRequest request) =>
        {
            var settings = await ReadAsync<ExtendedProjectSettingsModel>(request);
            var name = settings?.CommonSettings?.ProjectName;
            if (string.IsNullOrWhiteSpace(name))
                return Error(ApiErrorType.ModelValidateError, 400, ("ProjectName", "Empty"));

            lock (state)
            {
                if (state.FindProject(name) != null)
                    return Error(ApiErrorType.ProjectNameAlreadyExists, 400, ("ProjectName", "AlreadyExists"));

                var project = new StoredProject(settings);
                state.Projects[project.Model.Id] = project;
                return Json(project.Model.Id);
            }
        });
        app.MapPut("/api/projects/{id:guid}/settings", async (Guid id, HttpRequest request) =>
        {
            var settings = await ReadAsync<ExtendedProjectSettingsModel>(request);
            return WithProject(state, id, project => project.Update(settings));
        });
        app.MapPut("/api/projects/{id:guid}/analysisRules", async (Guid id, HttpRequest request) =>
        {
            var rules = await ReadAsync<AnalysisRulesModel>(request);
            return WithProject(state, id, project => Ok(project.AnalysisRules = rules));
        });
        app.MapGet("/api/projects/{id:guid}/policies", (Guid id) => WithProject(state, id, project => Json(project.Policies)));
        app.MapPut("/api/projects/{id:guid}/policies", async (Guid id, HttpRequest request) =>
        {
            var policies = await ReadAsync<SecurityPoliciesModel>(request);
            return WithProject(state, id, project => Ok(project.Policies = policies));
        });
        app.MapPut("/api/projects/{id:guid}/tags", async (Guid id, HttpRequest request) =>
        {
            var tags = await ReadAsync<TagModel[]>(request);
            return WithProject(state, id, project => Ok(project.Tags = tags));
        });
        app.MapGet("/api/mailProfiles/name/{name}", (string name) => Error(ApiErrorType.MailProfileNameUndefined, 404, ("MailProfileName", name)));

        app.MapGet("/api/projects/{id:guid}/scanResults", (Guid id) => WithProject(state, id, project => Json(project.Scans.Select(scan => scan.Result))));
        app.MapGet("/api/projects/{id:guid}/scanResults/{scanId:guid}", (Guid id, Guid scanId) => Json(state.FindScan(id, scanId)?.Result));
        app.MapGet("/api/projects/{id:guid}/scanResults/{scanId:guid}/errors", (Guid id, Guid scanId) =>
            state.FindScan(id, scanId) is { } scan ? Json(scan.Errors) : Error(ApiErrorType.ScanResultNotFound, 404));

        app.MapGet("/api/reportTemplates/{locale}/type/{type}", (string locale, ReportType type) =>
            Json(new ReportTemplateModel { Id = Guid.NewGuid(), Name = type.ToString(), Type = type, Locale = locale, OutputFileName = $"{type}.json" }));
        // Only the system templates exist here, so no user template is found.
        app.MapGet("/api/reportTemplates/{locale}/name/{name}", (string locale, string name) => Json<ReportTemplateModel>(null));

        app.MapGet("/api/scanSettings/{settingsId:guid}", (Guid settingsId) =>
            state.Projects.Values.FirstOrDefault(p => p.Model.ProjectSettings.Id == settingsId) is { } project
                ? Json(new ScanSettingsModel { Id = settingsId, Settings = project.ToSettingsFile() })
                : Error(ApiErrorType.ProjectNotFound, 404));

        app.MapGet("/api/scanQueue", () => Json(state.Queue()));
        app.MapGet("/api/scanAgents", () => Json(new[] { state.Agent() }));
        app.MapPost("/api/scans", async (HttpRequest request) =>
        {
            var start = await ReadAsync<StartScanModel>(request);
            if (state.GetProject(start.ProjectId) is not { } project)
                return Error(ApiErrorType.ProjectNotFound, 404);

            ScanRun scan;
            lock (state)
            {
                if (state.Queue().Any(item => item.ProjectId == project.Model.Id))
                    return Error(ApiErrorType.ProjectScanningAlreadyInProgress, 400);

                scan = new ScanRun(project, start.Parameters ?? Array.Empty<KeyValuePair<string, string>>());
                project.Scans.Add(scan);
            }

            _ = Task.Run(() => scan.RunAsync(hub, state.StageDelay));
            return Json(scan.Result.Id);
        });

        app.MapPost("/api/store/{id:guid}/sources", async (Guid id, HttpRequest request) =>
        {
            using var buffer = new MemoryStream();
            await request.Body.CopyToAsync(buffer);
            return WithProject(state, id, project => Ok(project.Sources = buffer.ToArray()));
        });
        app.MapPost("/api/store/{id:guid}/reports/{scanId:guid}", async (Guid id, Guid scanId, HttpRequest request) =>
        {
            var parameters = await ReadAsync<KeyValuePair<string, string>[]>(request);
            return state.FindScan(id, scanId) is { } scan ? Ok(scan.Parameters = parameters ?? Array.Empty<KeyValuePair<string, string>>()) : Error(ApiErrorType.ScanResultNotFound, 404);
        });
        app.MapGet("/api/store/{id:guid}/reports/{scanId:guid}", (Guid id, Guid scanId) =>
            state.FindScan(id, scanId) is { } scan
                ? scan.Result.Progress.Stage.IsFinishedStage() ? Results.File(scan.BuildReports(), "application/zip") : Error(ApiErrorType.NoReports, 404)
                : Error(ApiErrorType.ScanResultNotFound, 404));

        return app;
    }

    private static IResult WithProject(State state, Guid id, Func<StoredProject, IResult> action)
        => state.GetProject(id) is { } project ? action(project) : Error(ApiErrorType.ProjectNotFound, 404);

    private static IResult Ok(object _) => Results.Ok();

    internal static IResult Json<T>(T value) => Results.Content(JsonConvert.SerializeObject(value, JsonSettings), "application/json");

    private static IResult Error(ApiErrorType code, int status, params (string Key, string Value)[] details)
        => Results.Content(JsonConvert.SerializeObject(new ErrorModel { ErrorCode = code, Message = code.ToString(), Details = details.ToDictionary(d => d.Key, d => d.Value) }, JsonSettings),
            "application/json", Encoding.UTF8, status);

    private static async Task<T> ReadAsync<T>(HttpRequest request)
    {
        using var reader = new StreamReader(request.Body);
        return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync(), JsonSettings);
    }

    internal static bool IsFinishedStage(this Stage stage) => stage is Stage.Done or Stage.Aborted or Stage.Failed;

    /// <summary>
    /// Everything the server keeps, in memory.
    /// </summary>
    public sealed class State
    {
        private readonly SymmetricSecurityKey _key = new(Encoding.UTF8.GetBytes(Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N")));
        private readonly HashSet<string> _issued = new();

        public State(IConfiguration configuration)
        {
            AccessToken = configuration["AccessToken"];
            AllowedVersions = (configuration["AllowedVersions"] ?? "1.0.0").Split(',', StringSplitOptions.TrimEntries);
            StageDelay = TimeSpan.FromMilliseconds(int.Parse(configuration["StageDelayMilliseconds"] ?? "200"));
        }

        public string AccessToken { get; }
        public string[] AllowedVersions { get; }
        public TimeSpan StageDelay { get; }
        public Dictionary<Guid, StoredProject> Projects { get; } = new();
        private readonly Guid _agentId = Guid.NewGuid();

        public string IssueToken()
        {
            var token = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(
                "stand-in", "aisa", new[] { new Claim("sub", "agent") }, DateTime.UtcNow, DateTime.UtcNow.AddHours(1),
                new SigningCredentials(_key, SecurityAlgorithms.HmacSha256)));
            lock (_issued)
                _issued.Add(token);
            return token;
        }

        public bool IsIssued(string token)
        {
            lock (_issued)
                return !string.IsNullOrEmpty(token) && _issued.Contains(token);
        }

        public StoredProject GetProject(Guid id)
        {
            lock (this)
                return Projects.GetValueOrDefault(id);
        }

        public StoredProject FindProject(string name)
        {
            lock (this)
                return Projects.Values.FirstOrDefault(p => string.Equals(p.Model.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public ScanRun FindScan(Guid projectId, Guid scanId)
        {
            lock (this)
                return GetProject(projectId)?.Scans.FirstOrDefault(s => s.Result.Id == scanId);
        }

        public List<ScanQueueModel> Queue()
        {
            lock (this)
                return Projects.Values.SelectMany(p => p.Scans).Where(s => !s.Result.Progress.Stage.IsFinishedStage())
                    .Select(s => new ScanQueueModel
                    {
                        ProjectId = s.Result.ProjectId,
                        ScanResultId = s.Result.Id,
                        QueuingDateTime = s.Result.ScanDate,
                        StatusType = s.Result.Progress.Stage == Stage.Queued ? ScanStatusType.Queuing : ScanStatusType.Scanning,
                    }).ToList();
        }

        public ScanAgentModel Agent()
        {
            var running = Queue().FirstOrDefault(item => item.StatusType == ScanStatusType.Scanning);
            var scan = running == null ? null : FindScan(running.ProjectId, running.ScanResultId);
            return new ScanAgentModel { Id = _agentId, StatusType = scan == null ? ScanAgentStatusType.Ready : ScanAgentStatusType.Busy, ProjectId = scan?.Result.ProjectId, Progress = scan?.Result.Progress };
        }
    }

    public sealed class StoredProject
    {
        public StoredProject(ExtendedProjectSettingsModel settings)
        {
            Model = new ProjectModel { Id = Guid.NewGuid(), Name = settings.CommonSettings.ProjectName, ProjectSettings = new ProjectSettingsReferenceModel { Id = Guid.NewGuid() } };
            Settings = settings;
        }

        public ProjectModel Model { get; }
        public ExtendedProjectSettingsModel Settings { get; private set; }
        public AnalysisRulesModel AnalysisRules { get; set; }
        public SecurityPoliciesModel Policies { get; set; } = new() { SecurityPolicies = string.Empty };
        public TagModel[] Tags { get; set; } = Array.Empty<TagModel>();
        public byte[] Sources { get; set; }
        public List<ScanRun> Scans { get; } = new();

        public IResult Update(ExtendedProjectSettingsModel settings)
        {
            settings.CommonSettings.ProjectName ??= Model.Name;
            Settings = settings;
            return Results.Ok();
        }

        /// <summary>
        /// The project's settings in the form of a project settings file.
        /// </summary>
        public JObject ToSettingsFile() => new()
        {
            ["ProjectName"] = Model.Name,
            ["ProgrammingLanguages"] = JArray.FromObject((Settings.CommonSettings.Languages ?? Array.Empty<AI.Domain.ScanSettings.Enums.LegacyProgrammingLanguageGroup>()).Select(l => l.ToString())),
            ["UseSastRules"] = AnalysisRules?.SastRules?.UseRules ?? false,
            ["UseCustomPmRules"] = AnalysisRules?.PmRules?.UseRules ?? false,
            ["UseSecurityPolicies"] = Policies.CheckSecurityPolicyAccordance,
        };
    }

    /// <summary>
    /// A scan: it goes through its stages, then counts the uploaded files as scanned.
    /// </summary>
    public sealed class ScanRun
    {
        private readonly StoredProject _project;

        public ScanRun(StoredProject project, IReadOnlyCollection<KeyValuePair<string, string>> parameters)
        {
            _project = project;
            Parameters = parameters;
            Result = new ScanResultModel
            {
                Id = Guid.NewGuid(),
                ProjectId = project.Model.Id,
                ScanDate = DateTime.UtcNow,
                Progress = new ScanProgressModel { Stage = Stage.Queued },
                Statistic = new ScanStatisticModel(),
            };
        }

        public ScanResultModel Result { get; }
        /// <summary>
        /// The parameters of the scan; its "--report" ones name the reports to build.
        /// </summary>
        public IReadOnlyCollection<KeyValuePair<string, string>> Parameters { get; set; }
        public List<ScanErrorModel> Errors { get; } = new();

        public async Task RunAsync(IHubContext<NotificationsHub> hub, TimeSpan stageDelay)
        {
            var projectId = Result.ProjectId.ToString();
            await Task.Delay(stageDelay);
            await hub.Clients.Group($"ScanStarted:{projectId}").SendAsync("ScanStarted", new ScanStartedMessage { ScanResultId = Result.Id });

            var files = CountSourceFiles();
            foreach (var (stage, value) in new[] { (Stage.Preparing, 10), (Stage.Scan, 50) })
            {
                Result.Progress = new ScanProgressModel { Stage = stage, Value = value };
                Result.Statistic = new ScanStatisticModel { FilesTotal = files, FilesScanned = stage == Stage.Scan ? files / 2 : 0, ScanDuration = DateTime.UtcNow - Result.ScanDate };
                await hub.Clients.Group($"ScanProgress:{projectId}").SendAsync("ScanProgress", new ScanProgressMessage { ScanResultId = Result.Id, Progress = Result.Progress, Statistic = Result.Statistic });
                await Task.Delay(stageDelay);
            }

            Result.Statistic = new ScanStatisticModel { FilesTotal = files, FilesScanned = files, ScanDuration = DateTime.UtcNow - Result.ScanDate, PolicyState = PolicyState.Confirmed };
            Result.Progress = new ScanProgressModel { Stage = Stage.Done, Value = 100 };
            await hub.Clients.Group($"ScanCompleted:{projectId}").SendAsync("ScanCompleted", new ScanCompletedMessage { ProjectId = Result.ProjectId, ScanResultId = Result.Id });
        }

        private int CountSourceFiles()
        {
            if (_project.Sources == null)
                return 0;

            using var archive = new ZipArchive(new MemoryStream(_project.Sources));
            return archive.Entries.Count(entry => !entry.FullName.EndsWith('/'));
        }

        /// <summary>
        /// One JSON report of the scan result for each report the scan was started with.
        /// </summary>
        public byte[] BuildReports()
        {
            using var buffer = new MemoryStream();
            using (var archive = new ZipArchive(buffer, ZipArchiveMode.Create, true))
            {
                foreach (var report in Parameters.Where(p => p.Key == "--report").Select(p => p.Value).Distinct())
                {
                    using var writer = new StreamWriter(archive.CreateEntry($"{_project.Model.Name}_{report}.json").Open());
                    writer.Write(JsonConvert.SerializeObject(new { Report = report, Project = _project.Model.Name, Result, Errors }, Formatting.Indented, JsonSettings));
                }
            }

            return buffer.ToArray();
        }
    }
}

/// <summary>
/// Notifications: a client subscribes to a message name for some keys (project or scan ids).
/// </summary>
public sealed class NotificationsHub : Hub
{
    public async Task Subscribe(string name, Guid[] keys)
    {
        foreach (var group in Groups(name, keys))
            await base.Groups.AddToGroupAsync(Context.ConnectionId, group);
    }

    public async Task Unsubscribe(string name, Guid[] keys)
    {
        foreach (var group in Groups(name, keys))
            await base.Groups.RemoveFromGroupAsync(Context.ConnectionId, group);
    }

    private static IEnumerable<string> Groups(string name, Guid[] keys)
        => keys == null || keys.Length == 0 ? new[] { name } : keys.Select(key => $"{name}:{key}");
}

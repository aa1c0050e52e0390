/*
 * Models for scan results, the scan queue and agents, scan errors, progress, the licence, stored
 * scan settings and report templates. Most of them are plain property bags. The exception is
 * ErrorBaseModel, which is read through a custom Newtonsoft converter. The converter loads the
 * error object, picks a subtype from the keys present, and then fills that instance.
 */
using System;
using System.Collections.Generic;
using AI.Domain.Scan.Enums;
using AI.Domain.ScanScheduler;
using AI.Domain.ScanSettings.Enums;
using AI.Enterprise.Models.Scan.Error.ErrorBaseModels;
using Messages.DataContracts.Enums;
using Messages.DataContracts.ScanError;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AI.Enterprise.Models.ScanResult
{
    public class ScanResultModel
    {
        public Guid Id { get; set; }
        public Guid ProjectId { get; set; }
        public DateTime ScanDate { get; set; }
        public ScanProgressModel Progress { get; set; }
        public ScanStatisticModel Statistic { get; set; }
    }

    public class ScanProgressModel
    {
        /// <summary>
        /// The scan-finished handler skips report downloads when the stage is Aborted or Failed.
        /// </summary>
        public Stage Stage { get; set; }
        public string SubStage { get; set; }
        public int Value { get; set; }
    }

    public class ScanStatisticModel
    {
        public int FilesTotal { get; set; }
        public int FilesScanned { get; set; }
        public TimeSpan ScanDuration { get; set; }
        public int High { get; set; }
        public int Medium { get; set; }
        public int Low { get; set; }
        public int Potential { get; set; }
        /// <summary>
        /// This is nullable. The scan-finished handler counts anything other than Rejected as
        /// approved, including null.
        /// </summary>
        public PolicyState? PolicyState { get; set; }
    }
}

namespace AI.Enterprise.Models.ScanScheduler
{
    public class ScanQueueModel
    {
        public Guid ProjectId { get; set; }
        public Guid ScanResultId { get; set; }
        public ScanStatusType StatusType { get; set; }
        public DateTime QueuingDateTime { get; set; }
    }

    public class ScanAgentModel
    {
        public Guid Id { get; set; }
        public ScanAgentStatusType StatusType { get; set; }
        public Guid? ProjectId { get; set; }
        /// <summary>
        /// This uses the same progress type that ScanResultModel carries.
        /// </summary>
        public AI.Enterprise.Models.ScanResult.ScanProgressModel Progress { get; set; }
    }
}

namespace AI.Enterprise.Models.Scan.Error
{
    public class ScanErrorModel
    {
        /// <summary>
        /// The class name of the scan error, such as "CoreNotFound" or "ScanAgentError".
        /// </summary>
        public string ErrorType { get; set; }
        public ErrorLevel Level { get; set; }
        public bool IsCritical { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// The runtime type depends on which fields the JSON holds; see the converter below.
        /// </summary>
        public ErrorBaseModel Error { get; set; }
    }
}

namespace AI.Enterprise.Models.Scan.Error.ErrorBaseModels
{
    /// <summary>
    /// The details of a scan error; the reader picks the subtype by the fields the JSON holds.
    /// </summary>
    [JsonConverter(typeof(ErrorBaseModelConverter))]
    public class ErrorBaseModel
    {
    }

    public class ScanAgentErrorModel : ErrorBaseModel
    {
        public int ExitCode { get; set; }
    }

    public class CoreNotFoundErrorModel : ErrorBaseModel
    {
        public string CoreType { get; set; }
    }

    internal sealed class ErrorBaseModelConverter : JsonConverter
    {
        /// <summary>
        /// Returning false makes Newtonsoft write these objects with its default serializer, so
        /// WriteJson is not reached.
        /// </summary>
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => objectType == typeof(ErrorBaseModel);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null returns null without loading, because JObject.Load expects an object
            // token.
            if (reader.TokenType == JsonToken.Null)
                return null;

            // The whole object is buffered so its keys can be inspected before a type is chosen.
            var json = JObject.Load(reader);
            // Key matching is exact and case-sensitive, and ExitCode is checked first.
            // {"ExitCode":3} gives a ScanAgentErrorModel with ExitCode 3. JSON holding both keys
            // also gives ScanAgentErrorModel, and a lowercase "exitCode" falls through to the next
            // checks.
            ErrorBaseModel model = json.ContainsKey(nameof(ScanAgentErrorModel.ExitCode)) ? new ScanAgentErrorModel()
                : json.ContainsKey(nameof(CoreNotFoundErrorModel.CoreType)) ? new CoreNotFoundErrorModel()
                : new ErrorBaseModel();
            // The chosen instance already exists when it is populated, so this converter is not
            // invoked again for the root object.
            serializer.Populate(json.CreateReader(), model);
            return model;
        }

        /// <summary>
        /// Because CanWrite is false, this is not called during serialization.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }
}

namespace AI.Enterprise.Models.Progress
{
    public class ProgressModel
    {
        public string Stage { get; set; }
        public string SubStage { get; set; }
        public int Value { get; set; }
    }
}

namespace AI.Enterprise.Models.License
{
    public class EnterpriseLicenseModel
    {
        public DateTime EndDate { get; set; }
        /// <summary>
        /// EnterpriseLicenseService judges validity by comparing EndDate with this server-supplied
        /// date, not with the local clock.
        /// </summary>
        public DateTime CurrentDate { get; set; }
        /// <summary>
        /// This defaults to an empty array, so a licence with no languages licenses none.
        /// </summary>
        public ProgrammingLanguageGroup[] Languages { get; set; } = Array.Empty<ProgrammingLanguageGroup>();
    }
}

namespace AI.Enterprise.Models.ScanSettings
{
    /// <summary>
    /// The scan settings stored for a project, as JSON in the form of the project settings file.
    /// </summary>
    public class ScanSettingsModel
    {
        public Guid Id { get; set; }
        /// <summary>
        /// The settings are kept as a raw JSON object rather than a typed model.
        /// </summary>
        public JObject Settings { get; set; }
    }
}

namespace AI.Enterprise.Models.Report
{
    public class ReportTemplateModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Messages.DataContracts.ReportType Type { get; set; }
        public string Locale { get; set; }
        public string OutputFileName { get; set; }
    }
}

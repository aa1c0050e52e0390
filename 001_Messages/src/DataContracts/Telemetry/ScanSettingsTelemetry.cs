/*
 * Gathers the per-analyzer telemetry records under one object: the common settings, the black-box
 * settings and one slot for each language or analyzer. Every slot is a plain settable reference. A
 * slot stays null unless someone assigns it, so readers must allow for analyzers whose settings
 * were never filled in.
 */
using AI.Domain.ScanSettings;

namespace Messages.DataContracts.Telemetry
{
    public class ScanSettingsTelemetry
    {
        public CommonSettingsTelemetry CommonSettings { get; set; }

        public BlackBoxSettingsTelemetry BlackBoxSettings { get; set; }

        public DotNetSettingsTelemetry DotNetSettings { get; set; }

        public JavaScriptSettingsTelemetry JavaScriptSettings { get; set; }

        public JavaSettingsTelemetry JavaSettings { get; set; }

        public PhpSettingsTelemetry PhpSettings { get; set; }

        public PmTaintSettingsTelemetry PmTaintSettings { get; set; }

        public PythonSettingsTelemetry PythonSettings { get; set; }

        public RubySettingsTelemetry RubySettings { get; set; }

        public GoSettingsTelemetry GoSettings { get; set; }

        public PygrepSettingsTelemetry PygrepSettings { get; set; }
    }
}

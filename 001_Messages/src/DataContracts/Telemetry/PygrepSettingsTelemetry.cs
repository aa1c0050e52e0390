/*
 * Pygrep settings kept for telemetry: extra parameters and the path of the rules directory.
 */
namespace Messages.DataContracts.Telemetry
{
    public class PygrepSettingsTelemetry
    {
        public string CustomParameters { get; set; }

        public string RulesDirPath { get; set; }
    }
}

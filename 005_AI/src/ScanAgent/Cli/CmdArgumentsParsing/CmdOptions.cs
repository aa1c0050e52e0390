/*
 * Defines the agent's command-line options as System.CommandLine Option objects and attaches
 * validation to them. The constructor creates each option with its alias and help text, hides the
 * internal ones from help, and sets how many values each string option accepts. It then registers
 * validators that reject blank strings and an empty report list. CmdCommands adds these same
 * instances to the root command, so parsed values are looked up through these fields.
 */
using System.CommandLine;
using System.CommandLine.Parsing;
using Utilities.Common.Extensions;

namespace AI.ScanAgent.Cli.CmdArgumentsParsing;

public class CmdOptions
{
    /// <summary>
    /// Boolean options act as switches: giving the alias alone yields true, and an explicit true or
    /// false may follow it.
    /// </summary>
    public readonly Option<bool> CreateProjectOption;
    public readonly Option<bool> StatusOption;
    public readonly Option<bool> NoWaitOption;
    public readonly Option<bool> SetSettingsOption;
    public readonly Option<bool> FullScanOption;
    public readonly Option<bool> RestoreSourcesOption;
    public readonly Option<bool> ScanOffOption;
    public readonly Option<bool> ListResultsOption;
    public readonly Option<bool> NoLocalizeOption;
    public readonly Option<bool> NoClearCache;
    public readonly Option<bool> DebugOption;
    public readonly Option<bool> IncrementalOption;
    public readonly Option<bool> RunByServiceOption;
    public readonly Option<bool> DdPythonOption;
    public readonly Option<bool> VersionOption;
    public readonly Option<bool> GenerateWafPatchOption;
    public readonly Option<string> LogLevelOption;
    public readonly Option<string> PolicySettingsFileOption;
    public readonly Option<string> ProjectNameOption;
    public readonly Option<string> PoliciesPathOption;
    public readonly Option<string> ProjectSettingsFileOption;
    public readonly Option<string> ReportsFolderOption;
    public readonly Option<string> ScanTargetOption;
    public readonly Option<string[]> ReportsOption;
    public readonly Option<string> ShortScanResultId;
    public readonly Option<string> OtherShortScanResultId;
    public readonly Option<string> ProjectIdOption;
    public readonly Option<string> ScanResultIdOption;
    public readonly Option<string> ServerUriOption;
    public readonly Option<string> AccessTokenOption;
    public readonly Option<string> ReportAdditionalDataOption;
    public readonly Option<string> FileExclusionsPathOption;

    public CmdOptions()
    {
        CreateProjectOption = new Option<bool>("--create-project",
            "Create a new project if it doesn't exist yet. Use with --project-name and --scan-target.");

        StatusOption = new Option<bool>("--status",
            "Check the status of your project scan. Use with --project-id, --scan-result-id, and --no-wait. " +
            "With --no-wait, you receive only one message with the current scan status.");

        NoWaitOption = new Option<bool>("--no-wait",
            "Do not receive scan messages.");

        SetSettingsOption = new Option<bool>("--set-settings",
            "Configure the settings");

        FullScanOption = new Option<bool>("--full-scan",
            "Start a full project scan.");

        // IsHidden only removes the option from help output; the parser still accepts it.
        RestoreSourcesOption = new Option<bool>("--restore-sources",
            "Load the application from the server for scanning. " +
            "Use --scan-target to specify the path to the folder where to save the application. " +
            "All the existing folder contents will be overwritten.")
        {
            IsHidden = true
        };

        ScanOffOption = new Option<bool>("--scan-off",
            "Do not scan.");

        ListResultsOption = new Option<bool>("--list-results",
            "Get list of guids of scan results")
        {
            IsHidden = true
        };

        NoLocalizeOption = new Option<bool>("--nolocalize",
            "Not to use localization")
        {
            IsHidden = true
        };

        NoClearCache = new Option<bool>("--noclearcache",
            "Clear cache")
        {
            IsHidden = true
        };

        DebugOption = new Option<bool>("--debug",
            "Work in debug regime")
        {
            IsHidden = true
        };

        // Because the default value is true, incremental mode stays on unless the user writes
        // --incremental false explicitly; the bare switch cannot turn it off.
        IncrementalOption = new Option<bool>("--incremental",
            getDefaultValue: () => true,
            description: "Start incremental scan if possible")
        {
            IsHidden = true
        };

        RunByServiceOption = new Option<bool>("--service",
            "Run by service")
        {
            IsHidden = true
        };

        DdPythonOption = new Option<bool>("--ddpython",
            "Download dependencies on Python")
        {
            IsHidden = true
        };

        // Two aliases are registered, so -v and --version set the same option.
        VersionOption = new Option<bool>(new[] { "-v", "--version" },
            "Build version.");

        GenerateWafPatchOption = new Option<bool>("--waf-patch",
            "Generate WAF Patch.");

        // ExactlyOne means a value must follow the alias whenever it is given; it does not make
        // the option itself required.
        LogLevelOption = new Option<string>("--log-level",
            "Set the minimum logging level. Options: none, trace, debug, info, warning, error, and fatal.")
        {
            Arity = ArgumentArity.ExactlyOne
        };

        PolicySettingsFileOption = new Option<string>("--policy-settings-file",
            "Update the scan policy. Use with --project-name and --scan-off")
        {
            Arity = ArgumentArity.ExactlyOne
        };

        ProjectNameOption = new Option<string>("--project-name",
            "Name of the project you want to scan (case-insensitive).")
        {
            Arity = ArgumentArity.ExactlyOne
        };

        PoliciesPathOption = new Option<string>("--policies-path",
            "Path to the file with the security policies.")
        {
            Arity = ArgumentArity.ExactlyOne
        };

        ProjectSettingsFileOption = new Option<string>("--project-settings-file",
            "Path to the file with the project settings")
        {
            Arity = ArgumentArity.ExactlyOne
        };

        ReportsFolderOption = new Option<string>("--reports-folder",
            "Path to the folder where reports will be stored.")
        {
            Arity = ArgumentArity.ExactlyOne
        };

        // With ZeroOrOne, a bare --scan-target is accepted and yields null, which the not-empty
        // validator below lets through.
        ScanTargetOption = new Option<string>("--scan-target",
            "Path to the folder or file with the application you want to scan.")
        {
            Arity = ArgumentArity.ZeroOrOne
        };

        // AllowMultipleArgumentsPerToken lets one alias collect several values, so --report HTML
        // JSON produces the array [HTML, JSON] without repeating --report.
        ReportsOption = new Option<string[]>("--report",
            "Reports to be generated after scanning. " +
            "In case of multiple selection, the values must be separated by a space. " +
            "Possible values: PlainReport, HTML, XML, JSON, Gitlab, MD, Sarif, AutoCheck, Nist, Oud4, Owasp, Owaspm, Pcidss, Sans, and custom report names.")
        {
            AllowMultipleArgumentsPerToken = true
        };

        // --s1 and --s2 are hidden and share the same help text; they differ only in alias.
        ShortScanResultId = new Option<string>("--s1",
            "Other scan result id for compare")
        {
            Arity = ArgumentArity.ExactlyOne,
            IsHidden = true
        };

        OtherShortScanResultId = new Option<string>("--s2",
            "Other scan result id for compare")
        {
            Arity = ArgumentArity.ExactlyOne,
            IsHidden = true
        };

        ProjectIdOption = new Option<string>("--project-id",
            "ID of the scanned project.")
        {
            Arity = ArgumentArity.ExactlyOne
        };

        ScanResultIdOption = new Option<string>("--scan-result-id",
            "ID of the scan result.")
        {
            Arity = ArgumentArity.ExactlyOne
        };

        // The server URI and the access token (-t below) have only single-letter aliases.
        ServerUriOption = new Option<string>("-u",
            "Server URI")
        {
            Arity = ArgumentArity.ExactlyOne
        };

        AccessTokenOption = new Option<string>("-t",
            "Access token")
        {
            Arity = ArgumentArity.ExactlyOne
        };

        ReportAdditionalDataOption = new Option<string>("--report-additional-data",
            "Report additional data");

        // This option is not in the not-empty list below, so a blank value is kept as given.
        FileExclusionsPathOption = new Option<string>("--file-exclusions",
            "The path to the .gitignore file that specifies files that must not be uploaded to the server");

        // Validators run during parsing; setting ErrorMessage on the option result turns it into a
        // parse error. Every string option except FileExclusionsPathOption is covered, and
        // ReportsOption gets its own array check.
        AddNotEmptyValidator(LogLevelOption);
        AddNotEmptyValidator(PolicySettingsFileOption);
        AddNotEmptyValidator(ProjectNameOption);
        AddNotEmptyValidator(PoliciesPathOption);
        AddNotEmptyValidator(ProjectSettingsFileOption);
        AddNotEmptyValidator(ReportsFolderOption);
        AddNotEmptyValidator(ScanTargetOption);
        AddNotEmptyValidator(ShortScanResultId);
        AddNotEmptyValidator(OtherShortScanResultId);
        AddNotEmptyValidator(ProjectIdOption);
        AddNotEmptyValidator(ScanResultIdOption);
        AddNotEmptyValidator(ServerUriOption);
        AddNotEmptyValidator(AccessTokenOption);
        AddNotEmptyValidator(ReportAdditionalDataOption);

        AddReportsOptionValidator();
    }

    /// <summary>
    /// Registers a check on the parsed --report array; when IsNullOrEmpty holds for it, the error
    /// message is built from the option's Name.
    /// </summary>
    private void AddReportsOptionValidator()
    {
        ReportsOption.AddValidator(result =>
        {
            // The value is read through the ReportsOption field itself, which is why the lambda
            // captures the instance field instead of using a parameter.
            string[]? reports = result.GetValueForOption(ReportsOption);
            if (reports.IsNullOrEmpty())
            {
                result.ErrorMessage = $"{ReportsOption.Name} must not be empty";
            }
        });
    }

    /// <summary>
    /// Treats null, meaning the value was absent, as valid and rejects only empty or whitespace
    /// text; for example --project-name " " fails, while --scan-target with no value passes.
    /// </summary>
    private static void AddNotEmptyValidator(Option<string> option)
    {
        option.AddValidator((OptionResult result) =>
        {
            var value = result.GetValueOrDefault<string>();
            if (value is not null && string.IsNullOrWhiteSpace(value))
            {
                // The captured option parameter supplies the name, so each registered option
                // reports its own name in the message.
                result.ErrorMessage = $"{option.Name} must not be empty or whitespace";
            }
        });
    }
}

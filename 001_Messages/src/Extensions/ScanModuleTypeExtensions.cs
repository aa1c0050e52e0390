/*
 * Maps scan module types to report filter source flags. The single-value overload picks one source
 * per module, while the array overload ORs flags together, so several modules give a combined
 * filter.
 */
using AI.Domain.Report.Filter;
using AI.Domain.ScanSettings.Enums;

using Utilities.Common.Extensions;

namespace Messages.Extensions;

public static class ScanModuleTypeExtensions
{
	public static FilterSourceType ToFilterSourceType(this ScanModuleType scanModuleType)
	{
		// Express, Wizard and SastTaint all map to Sast, and unlisted modules give Unspecified.
		return scanModuleType switch
		       {
			       ScanModuleType.Express      => FilterSourceType.Sast,
			       ScanModuleType.Wizard       => FilterSourceType.Sast,
			       ScanModuleType.SastPmA      => FilterSourceType.Pm,
			       ScanModuleType.DependencyCheck  => FilterSourceType.OpenSource,
			       ScanModuleType.Sca          => FilterSourceType.Sca,
			       ScanModuleType.Configurations   => FilterSourceType.Configs,
			       ScanModuleType.BlackBox     => FilterSourceType.BlackBox,
			       ScanModuleType.SastTaint    => FilterSourceType.Sast,
			       _                           => FilterSourceType.Unspecified,
		       };
	}

	public static FilterSourceType ToFilterSourceType(this ScanModuleType[] scanModuleTypes)
	{
		// Null or empty input falls back to the default report filter's source type rather than
		// Unspecified.
		if (scanModuleTypes.IsNullOrEmpty())
			return ReportFilter.Default.SourceType;

		var result = FilterSourceType.Unspecified;

		// Unlike the single-value overload, Express and Wizard add no flag here, so SastPmA plus
		// Express gives just Pm.
		if (scanModuleTypes.Contains(ScanModuleType.SastPmA))
			result |= FilterSourceType.Pm;

		if (scanModuleTypes.Contains(ScanModuleType.DependencyCheck))
			result |= FilterSourceType.OpenSource;

		if (scanModuleTypes.Contains(ScanModuleType.Sca))
			result |= FilterSourceType.Sca;

		if (scanModuleTypes.Contains(ScanModuleType.Configurations))
			result |= FilterSourceType.Configs;

		if (scanModuleTypes.Contains(ScanModuleType.BlackBox))
			result |= FilterSourceType.BlackBox;

		if (scanModuleTypes.Contains(ScanModuleType.SastTaint))
			result |= FilterSourceType.Sast;

		return result;
	}
}

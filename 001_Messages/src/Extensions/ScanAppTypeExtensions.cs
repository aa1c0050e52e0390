using AI.Domain.ScanSettings.Enums;

using Messages.DataContracts.Enums;
using Messages.DataContracts.Enums.Extensions;
using Messages.DataContracts.PmTaint;

using Utilities.Common.Extensions;
using ScanModuleType = AI.Domain.ScanSettings.Enums.ScanModuleType;

namespace Messages.Extensions;

public static class ScanAppTypeExtensions
{
	public static ScanAppType ToScanAppType(this ScanModuleType scanModule, ProgrammingLanguage language)
		=> new[] { scanModule }.ToScanAppType(language.ToProgrammingLanguages());

	public static ScanAppType ToScanAppType(
		this IReadOnlyCollection<ScanModuleType> scanModules
		, ProgrammingLanguages languages
		)
	{
		// If none of the known scan modules is selected, the result is None regardless of
		// language.
		if (scanModules.Contains(ScanModuleType.SastPmA) == false && scanModules.Contains(ScanModuleType.SastTaint) == false
		                                                          && scanModules.Contains(ScanModuleType.DependencyCheck) == false
		                                                          && scanModules.Contains(ScanModuleType.Configurations) == false
		                                                          && scanModules.Contains(ScanModuleType.Sca) == false
		                                                          && scanModules.Contains(ScanModuleType.BlackBox) == false)
		{ return ScanAppType.None; }

		// scanModules is dereferenced by Contains above, so a null collection throws before this
		// check is reached.
		if (scanModules.IsNullOrEmpty())
			return ScanAppType.None;

		var result = ScanAppType.None;
		// The language-derived type is used only for MainCore languages that lack a taint
		// implementation, and only when SastTaint is chosen.
		var appTypeFromLanguages = languages.ToScanAppType();

		// Языковые файлы анализаторов SAST (MainCore) без taint-реализации
		if (Messages.DataContracts.Enums.Extensions.LanguageExtensions.HasNonTaintMainLanguage(appTypeFromLanguages) && scanModules.Contains(ScanModuleType.SastTaint))
			result = appTypeFromLanguages;

		// Установка типа для taint-языков 
		if (languages.HasPmTaintLanguage() && scanModules.Contains(ScanModuleType.SastTaint))
			result |= ScanAppType.PmTaint;

		// Установка типа для анализатора PmA
		if (scanModules.Contains(ScanModuleType.SastPmA))
			result |= ScanAppType.PmTaint;

		// Установка типа для зав-тей
		if (scanModules.Contains(ScanModuleType.DependencyCheck))
			result |= ScanAppType.DependencyCheck;

		// Установка типа для Sca
		if (scanModules.Contains(ScanModuleType.Sca))
			result |= ScanAppType.Sca;

		// Установка типа для Configs
		if (scanModules.Contains(ScanModuleType.Configurations))
			result |= ScanAppType.Configuration;

		// Установка типа для blackbox
		if (scanModules.Contains(ScanModuleType.BlackBox))
			result |= ScanAppType.BlackBox;

		return result;
	}

	public static IReadOnlyCollection<ScanModuleType> FromScanAppType(
		this ScanAppType settingsScanAppType
		, bool useTaintAnalysis
		, bool usePmAnalysis
		)
	{
		// A HashSet stops SastTaint from being added twice when both a non-taint MainCore language
		// and taint analysis apply.
		var result = new HashSet<ScanModuleType>();

		// Sast ядра MainCore без taint: всегда запускаются
		if (Messages.DataContracts.Enums.Extensions.LanguageExtensions.HasNonTaintMainLanguage(settingsScanAppType))
		{ result.Add(ScanModuleType.SastTaint); }

		// Sast с taint-реализацией, запустится при включённом taint-анализе
		if (settingsScanAppType.HasFlag(ScanAppType.PmTaint) && useTaintAnalysis)
			result.Add(ScanModuleType.SastTaint);

		// Sast PmA, запустится при включённом PmA-анализе
		if (settingsScanAppType.HasFlag(ScanAppType.PmTaint) && usePmAnalysis)
			result.Add(ScanModuleType.SastPmA);

		// Модуль запустится, если выбран в проекте
		if (settingsScanAppType.HasFlag(ScanAppType.DependencyCheck))
			result.Add(ScanModuleType.DependencyCheck);

		// Модуль запустится, если выбран в проекте
		if (settingsScanAppType.HasFlag(ScanAppType.Sca))
			result.Add(ScanModuleType.Sca);

		// Модуль запустится, если выбран в проекте
		if (settingsScanAppType.HasFlag(ScanAppType.Configuration))
			result.Add(ScanModuleType.Configurations);

		// Модуль запустится, если выбран в проекте
		if (settingsScanAppType.HasFlag(ScanAppType.BlackBox))
			result.Add(ScanModuleType.BlackBox);

		return result.ToReadOnlyCollection();
	}
}

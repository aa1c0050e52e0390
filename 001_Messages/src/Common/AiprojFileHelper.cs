/*
 * Loads a scan target folder's .aiproj.json into AiprojSettingsFile and checks its module choice.
 * Validation rejects settings that request the Taint module when IsUsedMainNonTaintLanguage is
 * false for the chosen language.
 */
using AI.Domain.ScanSettings.Enums;
using AI.Domain.SettingsFile;
using Messages.DataContracts.PmTaint;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using LanguageExtensions = Messages.DataContracts.LanguageExtensions;

namespace Messages.Common
{
    public static class AiprojFileHelper
    {
        public const string AiprojFileName = ".aiproj.json";

        public static AiprojSettingsFile GetScanSettingsFromAiprojFile(string scanTargetFolderPath)
        {
            var aiprojPath = scanTargetFolderPath + Path.DirectorySeparatorChar.ToString() + AiprojFileName;
            // A missing file yields null instead of an exception, so callers must check for null.
            if (!File.Exists(aiprojPath))
            {
                return null;
            }

            // Malformed JSON makes JsonConvert throw here rather than return null.
            return JsonConvert.DeserializeObject<AiprojSettingsFile>(File.ReadAllText(aiprojPath));
        }

        public static bool ValidateSettings(AiprojSettingsFile settings)
        {
            // Null ScanModules passes through the ?. comparison, so only an explicit Taint entry
            // can fail validation.
            if (!LanguageExtensions.IsUsedMainNonTaintLanguage(settings.ProgrammingLanguage) && settings.ScanModules?.Contains(ScanModuleType.Taint) == true)
            {
                return false;
            }

            return true;
        }
    }
}

using System.Collections.Generic;
using AI.Common.PathUtils;
using Messages.DataContracts.Enums;
using Messages.DataContracts.PmTaint;

namespace Messages.Common.ProgrammingLanguageDetector
{
    public interface IFileProgramingLanguageDetector
    {
        IEnumerable<ProgrammingLanguages> SupportedLanguages { get; }

        /// <summary>
        /// Returns the flags type, so several languages may be set for one path.
        /// </summary>
        ProgrammingLanguages Detect(SystemPath path);

        /// <summary>
        /// Даем приоритет определению по типу проекта, если его не сумеем определить, то по источнику.
        /// </summary>
        ProgrammingLanguage Detect(ScanAppType foundByCore, SystemPath path);
    }
}

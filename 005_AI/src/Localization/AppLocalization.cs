using System.Globalization;
using Microsoft.Extensions.Logging;

namespace AI.Localization
{
    public interface ILocalization
    {
        CultureInfo CurrentCulture { get; }
    }

    /// <summary>
    /// The culture of the user interface, which picks the language of the report templates.
    /// </summary>
    public class AppLocalization : ILocalization
    {
        private readonly ILogger<AppLocalization> _logger;

        public AppLocalization(ILogger<AppLocalization> logger)
        {
            _logger = logger;
        }

        public CultureInfo CurrentCulture
        {
            get
            {
                // The invariant culture has no language, so English stands in for it.
                var culture = CultureInfo.CurrentUICulture;
                return culture.TwoLetterISOLanguageName == "iv" ? CultureInfo.GetCultureInfo("en") : culture;
            }
        }
    }
}

using System;
using System.Collections.Generic;

namespace SellaNia.Utils.Constants
{
    /// <summary>
    /// A set of CCM settings as the service sends them: names mapped to text values, names
    /// compared without regard to case.
    /// </summary>
    public class CcmSettingsPackage
    {
        private Dictionary<string, string> _settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The "SatisfactionValue" setting; null until a set holding it was loaded.
        /// </summary>
        public string SatisfactionValue => _settings.TryGetValue(nameof(SatisfactionValue), out var value) ? value : null;

        /// <summary>
        /// Replaces the whole set with the one the service sent.
        /// </summary>
        public void PopulateSurveySettingsFromWeb(Dictionary<string, string> settings)
        {
            _settings = new Dictionary<string, string>(settings, StringComparer.OrdinalIgnoreCase);
        }
    }
}

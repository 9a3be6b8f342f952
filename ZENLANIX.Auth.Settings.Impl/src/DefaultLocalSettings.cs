/*
 * Exposes a few locally stored values as typed properties, each getter and setter forwarding to
 * the settings service under a string key. The terms-acceptance key is rebuilt on every access
 * from the current email held by the default settings, so each email reads and writes its own list
 * of accepted terms.
 */
namespace ZENLANIX.Auth.Settings.Impl
{
    using System;
    using System.Collections.Generic;

    public class DefaultLocalSettings : IDefaultLocalSettings
    {
        private readonly ISettingsService _settingsService;
        private readonly IDefaultSettings _defaultSettings;

        /// <summary>
        /// Because the key is computed on each access, changing CurrentEmail switches which stored
        /// list is read; a null settings object or a null email leaves only the prefix ending in a
        /// dash.
        /// </summary>
        private string TermsAndConditionAcceptanceKey 
            => "TermsAndConditionAcceptanceKey-" + _defaultSettings?.CurrentEmail;
        
        private readonly string ApplicationMinSupportedVersionKey = "ApplicationMinSupportedVersionKey";
        private readonly string ApplicationMinSuggestedVersionKey = "ApplicationMinSuggestedVersionKey";
        private readonly string LastTimeUpdateSupportDialogDisplayedKey = "LastTimeUpdateSupportDialogDisplayedKey";

        public DefaultLocalSettings(ISettingsService settingsService, IDefaultSettings defaultSettings)
        {
            _settingsService = settingsService;
            _defaultSettings = defaultSettings;
        }

        public List<int> TermsOfServicesAccepted
        {
            // A new empty list is the fallback when the key has no stored value.
            get => _settingsService.Get(TermsAndConditionAcceptanceKey, new List<int>());
            set => _settingsService.Set(TermsAndConditionAcceptanceKey, value);
        }

        public int ApplicationMinSupportedVersion
        {
            // -1 is returned when no version has been stored; the suggested version below uses the
            // same fallback.
            get => _settingsService.Get(ApplicationMinSupportedVersionKey, -1);
            set => _settingsService.Set(ApplicationMinSupportedVersionKey, value);
        }

        public int ApplicationMinSuggestedVersion
        {
            get => _settingsService.Get(ApplicationMinSuggestedVersionKey, -1);
            set => _settingsService.Set(ApplicationMinSuggestedVersionKey, value);
        }

        public DateTime LastTimeUpdateSupportDialogDisplayed
        {
            // DateTime.MinValue is the fallback when no display time has been stored.
            get => _settingsService.Get(LastTimeUpdateSupportDialogDisplayedKey, DateTime.MinValue);
            set => _settingsService.Set(LastTimeUpdateSupportDialogDisplayedKey, value);
        }
    }
}

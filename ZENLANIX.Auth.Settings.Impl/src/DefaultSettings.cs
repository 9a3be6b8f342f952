/*
 * Holds login and environment preferences as observable properties; setting any [Reactive]
 * property raises a change notification through ReactiveObject. The instance the module registers
 * comes from CrossSettings.Current.Bind rather than from the injecting constructor.
 */
using System.Collections.Generic;

namespace ZENLANIX.Auth.Settings.Impl
{
    using System.Runtime.CompilerServices;
    using ReactiveUI;
    using ReactiveUI.Fody.Helpers;

    public class DefaultSettings : ReactiveObject, IDefaultSettings
    {
        private readonly ISettingsService _settingsService;

        public DefaultSettings(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        /// <summary>
        /// Lets the object be created without a settings service.
        /// </summary>
        public DefaultSettings()
        {
        }

        [Reactive] public string LastEmail { get; set; }

        [Reactive] public bool RememberMe { get; set; }

        [Reactive] public bool IsExtraPrivacy { get; set; }

        [Reactive] public string EnvironmentDescription { get; set; }

        [Reactive] public KeyValuePair<string, string>? ActiveDataCenter { get; set; }

        [Reactive] public string LastDomain { get; set; }

        [Reactive] public int TermsAndConditionAcceptanceCounter { get; set; }

        /// <summary>
        /// DefaultLocalSettings reads this to build its per-email terms key.
        /// </summary>
        [Reactive] public string CurrentEmail { get; set; }
    }
}

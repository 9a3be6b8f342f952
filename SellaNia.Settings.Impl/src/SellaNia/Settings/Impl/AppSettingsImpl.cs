/*
 * Holds application-wide configuration as reactive properties. ReactiveUI.Fody weaves each
 * [Reactive] setter to raise ReactiveObject change notifications, so subscribers see each
 * assignment. The settings module creates the single shared instance through
 * CrossSettings.Current.Bind. GetSellaNiaApiBaseUrl builds a versioned endpoint from ApiBaseUrl.
 */
using ZentaTro.SellaNia.API.Contracts;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System.Runtime.CompilerServices;

namespace SellaNia.Settings.Impl
{
    /// <summary>
    /// The implementation of <see cref="IAppSettings"/>.
    /// </summary>
    public class AppSettingsImpl : ReactiveObject, IAppSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AppSettingsImpl"/> class.
        /// </summary>
        public AppSettingsImpl()
        {
            // ApplicationName is the only property given a value here. The others keep their type
            // defaults (null strings, false and zero) until assigned.
            ApplicationName = "ZentaTro";
        }

        /// <inheritdoc/>
        [Reactive]
        public bool IsCaldeZa { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public bool IsFcExpress { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public string ApplicationName { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public string AuthenticationApiBaseUrl { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public string Environment { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public string ApiBaseUrl { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public string HelpUrl { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public string MapApiBaseUrl { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public string IntegrationApiBaseUrl { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public int MinSuggestedVersion { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public int MinSupportedVersion { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public bool HasAccessToDashboard { get; set; }

        /// <inheritdoc/>
        [Reactive]
        public RedirectResult RedirectResult { get; set; }

        [Reactive]
        public bool IsAppInBackground { get; set; }

        [Reactive]
        public string DashboardLastUrl { get; set; }

        /// <inheritdoc/>
        public string GetSellaNiaApiBaseUrl()
        {
            // The version segment is fixed in code, so moving to another API version means editing
            // this constant.
            const string sellaNiaVersion = "v19";

            // A missing base returns null instead of producing a path with no host.
            if (ApiBaseUrl == null)
            {
                return null;
            }

            // For example, ApiBaseUrl "base" gives "base/SellaNia/v19"; the base is inserted as
            // is, with no trimming.
            return $"{ApiBaseUrl}/SellaNia/{sellaNiaVersion}";
        }
    }
}

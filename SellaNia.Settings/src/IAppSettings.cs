using System;
using System.ComponentModel;
using ZentaTro.SellaNia.API.Contracts;

namespace SellaNia.Settings
{
    /// <summary>
    /// Settings shared across the app; implementers raise PropertyChanged so bound views and
    /// services pick up endpoint or state changes.
    /// </summary>
    public interface IAppSettings : INotifyPropertyChanged
    {
        bool IsCaldeZa { get; set; }
        /// <summary>
        /// Set at start from the brand of the build; the FCExpress plan has limits and the device
        /// screens.
        /// </summary>
        bool IsFcExpress { get; set; }
        string ApplicationName { get; set; }
        string AuthenticationApiBaseUrl { get; set; }
        string Environment { get; set; }
        string ApiBaseUrl { get; set; }
        string HelpUrl { get; set; }
        string MapApiBaseUrl { get; set; }
        string IntegrationApiBaseUrl { get; set; }
        bool HasAccessToDashboard { get; set; }
        /// <summary>
        /// The dashboard's redirect links as last fetched.
        /// </summary>
        RedirectResult RedirectResult { get; set; }
        /// <summary>
        /// A method rather than a property, so the returned base URL may be computed from other
        /// settings.
        /// </summary>
        string GetSellaNiaApiBaseUrl();
        bool IsAppInBackground { get; set; }
        string DashboardLastUrl { get; set; }
    }
}

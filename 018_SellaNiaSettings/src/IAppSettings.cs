using System;
using System.ComponentModel;

namespace SellaNia.Settings
{
    /// <summary>
    /// Settings shared across the app; implementers raise PropertyChanged so bound views and
    /// services pick up endpoint or state changes.
    /// </summary>
    public interface IAppSettings : INotifyPropertyChanged
    {
        bool IsCaldeZa { get; set; }
        string ApplicationName { get; set; }
        string AuthenticationApiBaseUrl { get; set; }
        string Environment { get; set; }
        string ApiBaseUrl { get; set; }
        string HelpUrl { get; set; }
        string MapApiBaseUrl { get; set; }
        string IntegrationApiBaseUrl { get; set; }
        bool HasAccessToDashboard { get; set; }
        /// <summary>
        /// A method rather than a property, so the returned base URL may be computed from other
        /// settings.
        /// </summary>
        string GetSellaNiaApiBaseUrl();
        bool IsAppInBackground { get; set; }
        string DashboardLastUrl { get; set; }
    }
}

using System.Collections.Generic;
using System.ComponentModel;

namespace ZENLANIX.Auth.Settings
{
    /// <summary>
    /// The sign-in preferences kept between runs. Each assignment raises PropertyChanged, which
    /// both persists it and lets callers watch it.
    /// </summary>
    public interface IDefaultSettings : INotifyPropertyChanged
    {
        string LastEmail { get; set; }

        bool RememberMe { get; set; }

        bool IsExtraPrivacy { get; set; }

        string EnvironmentDescription { get; set; }

        /// <summary>Key = data-center name, Value = its base URL; null until one is chosen.</summary>
        KeyValuePair<string, string>? ActiveDataCenter { get; set; }

        string LastDomain { get; set; }

        string CurrentEmail { get; set; }
    }
}

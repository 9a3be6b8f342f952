using System.Collections.Generic;

namespace ZENLANIX.Auth.Settings
{
    /// <summary>
    /// A named environment (e.g. Production) with its data centers, each a name and a base URL.
    /// </summary>
    public interface IAppEnvironment
    {
        string Description { get; }

        List<KeyValuePair<string, string>> DataCenters { get; }

        /// <summary>Every environment the app can switch to; the first is the default.</summary>
        List<IAppEnvironment> AllEnvironments();
    }
}

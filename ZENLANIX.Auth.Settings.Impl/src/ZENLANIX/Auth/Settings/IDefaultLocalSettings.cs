using System;
using System.Collections.Generic;

namespace ZENLANIX.Auth.Settings
{
    /// <summary>
    /// Values kept under fixed keys of the settings store; the accepted terms are kept per signed-in
    /// email.
    /// </summary>
    public interface IDefaultLocalSettings
    {
        /// <summary>The EULATypes values, as ints, that the current user has accepted.</summary>
        List<int> TermsOfServicesAccepted { get; set; }

        int ApplicationMinSupportedVersion { get; set; }

        int ApplicationMinSuggestedVersion { get; set; }

        DateTime LastTimeUpdateSupportDialogDisplayed { get; set; }
    }
}

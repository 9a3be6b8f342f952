using Acr.Localization;

namespace ZENLANIX.Auth.Localization
{
    /// <summary>
    /// The localization that binds IFCAuthStrings from the sign-in part's own resources, kept apart
    /// from the app's other localizations.
    /// </summary>
    public interface IFCAuthLocalization : ILocalization
    {
    }
}

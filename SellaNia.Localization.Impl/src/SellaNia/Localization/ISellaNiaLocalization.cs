using Acr.Localization;

namespace SellaNia.Localization
{
    /// <summary>
    /// The localization that binds ISellaNiaStrings from the app's own string resources, kept apart
    /// from the sign-in part's localization.
    /// </summary>
    public interface ISellaNiaLocalization : ILocalization
    {
    }
}

namespace SellaNia.Utils.Constants
{
    /// <summary>
    /// The brands the app is built for; AppConstants.ThemeT names the one of this build, which
    /// picks its theme, application id, store ids and help pages.
    /// </summary>
    public enum ThemeType
    {
        QuarovelVisioner,
        RalvadexFleetPanoroma,
        MelvirixFleetIQ,
        FCExpress,
        DALDEDEX,
        TALTARIO,
        DORRARIO
    }
}

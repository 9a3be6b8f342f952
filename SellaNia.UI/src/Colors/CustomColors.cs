using Xamarin.Forms;

namespace SellaNia.UI.Colors
{
    /// <summary>
    /// Fixed colours that do not follow the theme palette. Black is the dark text and icon colour
    /// the palettes use (#303030), Gray_5 their secondary grey text, DefaultColor the white page
    /// background a POI title sits on and IndianRed its background when the title is in error.
    /// </summary>
    public static class CustomColors
    {
        public const string Black = "#303030";

        public const string Gray_5 = "#5D5D61";

        public static readonly Color DefaultColor = Color.White;

        public static readonly Color IndianRed = Color.IndianRed;
    }
}

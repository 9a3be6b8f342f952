using SellaNia.Themes;

namespace SellaNia.UI.Themes.ThemeConstants
{
    /// <summary>
    /// Theme for the Taltario edition. Most accents share one red, and greys and white are the same
    /// as in the other themes. Only the brand-colored members, the logo and the login padding set
    /// this edition apart.
    /// </summary>
    public class FCTaltarioConstTheme : IThemeConstants
    {
        public string Background1 => "#da291c"; // button depart, links - #da291c
        public string Background2 => "#FFFFFF"; // #FFFFFF
        public string Background3 => "#303030"; // button Ajouter une activite #303030
        public string Background4 => "#FFFFFF"; // #FFFFFF
        public string Background5 => "#EEEEEE"; // #EEEEEE bande asset on trip
        public string Text1 => "#5D5D61";
        public string Text2 => "#da291c";
        public string Text3 => "#303030";
        public string Text4 => "#da291c";
        public string Text5 => "#da291c"; // button arriver, trait du menu bar, logo -#da291c
        public string Text6 => "#da291c"; // Title des Asset On Trip, filter title -#da291c
        public string Text7 => "#5D5D61";
        public string Text8 => "#FFFFFF";
        public string Text9 => "#FFFFFF";
        public string Text10 => "#FF0000";
        public string Text11 => "#999999";
        public string Text12 => "#929292";
        /// <summary>
        /// The same red also sits in Background1, Text2, Text4 to Text6, Icon4, Button1 and
        /// Button3. A brand color change has to touch every one of them to stay consistent.
        /// </summary>
        public string Icon1 => "#da291c"; // toolbar ic_localize_focus, LocatingBlue, fleet&event - ic_locate # 20C3F3 #da291c
        public string Icon2 => "#FFFFFF"; // Toutes les fleche back vers la gauche, ic_fleet_white #FFFFFF
        public string Icon3 => "#5D5D61";
        public string Icon4 => "#da291c"; // texts des menu items du menu (driver, etc) et  ic_nav_asset_foundred, current street, ic_filter
        public string Icon5 => "#303030"; // #303030 menu item background
        public string Icon6 => "#20C3F3";
        public string Button1 => "#da291c";
        public string Button2 => "#FFFFFF";
        public string Button3 => "#da291c";
        public string Button4 => "#5D5D61";
        public string Button5 => "#303030";
        public string Button6 => string.Empty;
        public string LogoIcon => "ic_logoTaltario";
        public string MenuSliderIcon => "ic_logoTaltario";
        public string PoweredByIcon => string.Empty;
        /// <summary>
        /// This is eight-digit ARGB with alpha 00, so the tint is fully transparent and the logo
        /// keeps its own colors, unlike themes that tint with Icon1.
        /// </summary>
        public string LogoTint => "#00FFFFFF";
        public string EmailIcon => "ic_email";
        public string PasswordIcon => "ic_lock";
        public string ClearIcon => "ic_clear_white";
        public string CheckboxIcon => "ic_checkbox";
        public string UncheckboxIcon => "ic_uncheckbox";
        public string BackIcon => "ic_back";

        /// <summary>
        /// This is true here and in the Melvirix theme, the two themes whose LogoTint is
        /// transparent.
        /// </summary>
        public bool IsAddLoginLogoPadding => true;
    }
}

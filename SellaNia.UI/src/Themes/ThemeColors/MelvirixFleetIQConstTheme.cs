using SellaNia.Themes;

namespace SellaNia.UI.Themes.ThemeColors
{
    /// <summary>
    /// Theme for the Melvirix FleetIQ edition. It is the only theme with its own splash logo, a
    /// different menu logo, a powered-by icon and a non-empty Button6.
    /// </summary>
    public class MelvirixFleetIQConstTheme : IThemeConstants
    {
        public string Background1 => "#EC1C23"; // button depart, links - #EC1C23
        public string Background2 => "#FFFFFF"; // #FFFFFF
        public string Background3 => "#303030"; // button Ajouter une activite #303030
        public string Background4 => "#FFFFFF"; // #FFFFFF
        public string Background5 => "#EEEEEE"; // #EEEEEE bande asset on trip
        public string Text1 => "#5D5D61";
        public string Text2 => "#EC1C23";
        public string Text3 => "#303030";
        public string Text4 => "#EC1C23";
        public string Text5 => "#EC1C23"; // button arriver, trait du menu bar, logo -#EC1C23
        public string Text6 => "#EC1C23"; // Title des Asset On Trip, filter title -#EC1C23
        public string Text7 => "#5D5D61";
        public string Text8 => "#FFFFFF";
        public string Text9 => "#303030";
        public string Text10 => "#FF0000";
        public string Text11 => "#999999";
        public string Text12 => "#929292";
        /// <summary>
        /// The same red is repeated as a literal in Background1, Text2, Text4 to Text6, Icon4 and
        /// Button1. A brand color change must cover all of them.
        /// </summary>
        public string Icon1 => "#EC1C23"; // toolbar ic_localize_focus, LocatingBlue, fleet&event - ic_locate # 20C3F3 #EC1C23
        public string Icon2 => "#FFFFFF"; // Toutes les fleche back vers la gauche, ic_fleet_white #FFFFFF
        public string Icon3 => "#5D5D61";
        public string Icon4 => "#EC1C23 "; // texts des menu items du menu (driver, etc) et  ic_nav_asset_foundred, current street, ic_filter

        public string Icon5 => "#303030"; // #303030 menu item background
        public string Icon6 => "#20C3F3";
        public string Button1 => "#EC1C23";
        public string Button2 => "#FFFFFF";
        /// <summary>
        /// Button3 is white here, where the other partner themes use their accent.
        /// </summary>
        public string Button3 => "#FFFFFF";
        public string Button4 => "#5D5D61";
        public string Button5 => "#303030";

        public string Button6 => "#303030";
        /// <summary>
        /// The login logo and the menu slider logo are different resources in this theme only.
        /// </summary>
        public string LogoIcon => "ic_splashscreen_caldeza_melvirix_logo";
        public string MenuSliderIcon => "ic_logo_MelvirixFleetIQ";
        public string PoweredByIcon => "ic_melvirix_powered_by";
        /// <summary>
        /// Fully transparent ARGB tint, so the brand logos keep their own colors.
        /// </summary>
        public string LogoTint => "#00FFFFFF";
        public string EmailIcon => "ic_email";
        public string PasswordIcon => "ic_lock";
        public string ClearIcon => "ic_clear_white";
        public string CheckboxIcon => "ic_checkbox";
        public string UncheckboxIcon => "ic_uncheckbox";
        public string BackIcon => "ic_back";

        public bool IsAddLoginLogoPadding => true;
    }
}

using SellaNia.Themes;

namespace SellaNia.UI.Themes.ThemeConstants
{
    /// <summary>
    /// Theme for the TalvoZo edition. It has the same layout as the Taltario theme with magenta as
    /// the accent. It differs in using the shared SellaNia logo, an Icon1 tint and no login logo
    /// padding.
    /// </summary>
    public class BelreZoConstTheme : IThemeConstants
    {
        public string Background1 => "#E20074"; // button depart, links - #E20074
        public string Background2 => "#FFFFFF"; // #FFFFFF
        public string Background3 => "#303030"; // button Ajouter une activité #303030
        public string Background4 => "#FFFFFF"; // #FFFFFF
        public string Background5 => "#EEEEEE"; // #EEEEEE bande asset on trip
        public string Text1 => "#5D5D61";
        public string Text2 => "#E20074";
        public string Text3 => "#303030";
        public string Text4 => "#E20074";
        public string Text5 => "#E20074"; // button Arriver #E20074
        public string Text6 => "#E20074";  // Title des Asset On Trip - #E20074
        public string Text7 => "#5D5D61";
        public string Text8 => "#FFFFFF";
        public string Text9 => "#FFFFFF";
        public string Text10 => "#FF0000";
        public string Text11 => "#999999";
        public string Text12 => "#929292";
        /// <summary>
        /// Icon1 also drives LogoTint below, so changing this color recolors the logo too.
        /// </summary>
        public string Icon1 => "#E20074"; // toolbar ic_localize_focus, LocatingBlue, fleet&event - ic_locate # 20C3F3 #E20074
        public string Icon2 => "#FFFFFF"; // Toutes les fleche back vers la gauche, ic_fleet_white #FFFFFF
        public string Icon3 => "#5D5D61";
        public string Icon4 => "#E20074"; //  texts des menu items du menu (driver, etc) et ic_nav_asset_foundred, current street, ic_filter #E20074
        public string Icon5 => "#303030"; // #303030 menu item background
        public string Icon6 => "#20C3F3";
        public string Button1 => "#E20074";
        public string Button2 => "#FFFFFF";
        public string Button3 => "#E20074";
        public string Button4 => "#5D5D61";
        public string Button5 => "#303030";
        public string Button6 => string.Empty;
        public string LogoIcon => "ic_logo_SellaNia";
        public string MenuSliderIcon => "ic_logo_SellaNia";
        public string PoweredByIcon => string.Empty;
        /// <summary>
        /// Tying the tint to Icon1 keeps the logo in step with the accent. Here that gives #E20074
        /// with no second literal to keep in sync.
        /// </summary>
        public string LogoTint => Icon1;
        public string EmailIcon => "ic_email";
        public string PasswordIcon => "ic_lock";
        public string ClearIcon => "ic_clear_white";
        public string CheckboxIcon => "ic_checkbox";
        public string UncheckboxIcon => "ic_uncheckbox";
        public string BackIcon => "ic_back";

        /// <summary>
        /// This is false for themes that tint the shared logo with Icon1.
        /// </summary>
        public bool IsAddLoginLogoPadding => false;
    }
}

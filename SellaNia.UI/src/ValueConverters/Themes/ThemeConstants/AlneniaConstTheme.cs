using SellaNia.Themes;

namespace SellaNia.UI.ValueConverters.Themes.ThemeConstants
{
    /// <summary>
    /// Theme for the Alnenia edition. It has the same layout as the TalvoZo theme with green
    /// #509E2F as the accent.
    /// </summary>
    public class AlneniaConstTheme : IThemeConstants
    {
        public string Background1 => "#509E2F"; // button depart, links - #509E2F
        public string Background2 => "#FFFFFF"; // #FFFFFF
        public string Background3 => "#303030"; // button Ajouter une activité #303030
        public string Background4 => "#FFFFFF"; // #FFFFFF
        public string Background5 => "#EEEEEE"; // #EEEEEE bande asset on trip
        public string Text1 => "#5D5D61";
        public string Text2 => "#509E2F";
        public string Text3 => "#303030";
        public string Text4 => "#509E2F";
        public string Text5 => "#509E2F"; // button Arriver #509E2F
        public string Text6 => "#509E2F";  // Title des Asset On Trip - #509E2F
        public string Text7 => "#5D5D61";
        public string Text8 => "#FFFFFF";
        public string Text9 => "#FFFFFF";
        public string Text10 => "#FF0000";
        public string Text11 => "#999999";
        public string Text12 => "#929292";
        /// <summary>
        /// Icon1 also drives LogoTint, so the shared logo takes this green.
        /// </summary>
        public string Icon1 => "#509E2F"; // toolbar ic_localize_focus, LocatingBlue, fleet&event - ic_locate # 20C3F3 #509E2F
        public string Icon2 => "#FFFFFF"; // Toutes les fleche back vers la gauche, ic_fleet_white #FFFFFF
        public string Icon3 => "#5D5D61";
        public string Icon4 => "#509E2F"; //  texts des menu items du menu (driver, etc) et ic_nav_asset_foundred, current street, ic_filter #509E2F
        public string Icon5 => "#303030"; // #303030 menu item background
        public string Icon6 => "#20C3F3";
        public string Button1 => "#509E2F";
        public string Button2 => "#FFFFFF";
        /// <summary>
        /// Button3 is a darker green than the #509E2F accent used by Button1 and the other accent
        /// members.
        /// </summary>
        public string Button3 => "#248700";
        public string Button4 => "#5D5D61";
        public string Button5 => "#303030";
        public string Button6 => string.Empty;
        public string LogoIcon => "ic_logo_SellaNia";
        public string MenuSliderIcon => "ic_logo_SellaNia";
        public string PoweredByIcon => string.Empty;
        /// <summary>
        /// Linking the tint to Icon1 means a change to the accent recolors the logo with no second
        /// edit.
        /// </summary>
        public string LogoTint => Icon1;
        public string EmailIcon => "ic_email";
        public string PasswordIcon => "ic_lock";
        public string ClearIcon => "ic_clear_white";
        public string CheckboxIcon => "ic_checkbox";
        public string UncheckboxIcon => "ic_uncheckbox";
        public string BackIcon => "ic_back";

        /// <summary>
        /// This is false for themes that tint the shared logo through Icon1.
        /// </summary>
        public bool IsAddLoginLogoPadding => false;
    }
}

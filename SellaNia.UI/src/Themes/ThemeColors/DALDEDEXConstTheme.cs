/*
 * Gives one theme's constant values: colors as hex strings and icons as resource names. The accent
 * #20C3F3 is reused across text, icon and button members, and white and greys fill the rest. The
 * logo and icon names are the same as in SellaNiaConstTheme, so only the colors set this theme
 * apart.
 */
using SellaNia.Themes;

namespace SellaNia.UI.Themes.ThemeColors
{
    public class DALDEDEXConstTheme : IThemeConstants
    {
        /// <summary>
        /// Background1 and Background2 are both white here, while SellaNiaConstTheme sets them to
        /// #303030.
        /// </summary>
        public string Background1 => "#FFFFFF";
        public string Background2 => "#FFFFFF";
        public string Background3 => "#303030";
        public string Background4 => "#FFFFFF";
        public string Background5 => "#EEEEEE";
        public string Text1 => "#5D5D61";
        public string Text2 => "#20C3F3";
        public string Text3 => "#303030";
        public string Text4 => "#20C3F3";
        public string Text5 => "#FFFFFF";
        public string Text6 => "#20C3F3";
        public string Text7 => "#5D5D61";
        public string Text8 => "#FFFFFF";
        public string Text9 => "#FFFFFF";
        public string Text10 => "#FF0000";
        public string Text11 => "#999999";
        public string Text12 => "#929292";
        public string Icon1 => "#20C3F3";
        public string Icon2 => "#FFFFFF";
        public string Icon3 => "#5D5D61";
        public string Icon4 => "#303030";
        public string Icon5 => "#303030";
        public string Icon6 => "#20C3F3";
        public string Button1 => "#20C3F3";
        public string Button2 => "#FFFFFF";
        public string Button3 => "#20C3F3";
        public string Button4 => "#5D5D61";
        public string Button5 => "#303030";
        /// <summary>
        /// Button6 and PoweredByIcon are empty strings, so this theme supplies no value for either.
        /// </summary>
        public string Button6 => string.Empty;
        public string LogoIcon => "ic_logo_SellaNia";
        public string MenuSliderIcon => "ic_logo_SellaNia";
        public string PoweredByIcon => string.Empty;
        /// <summary>
        /// LogoTint is read from Icon1 at each access, so the logo tint follows that member and is
        /// #20C3F3 here.
        /// </summary>
        public string LogoTint => Icon1;
        public string EmailIcon => "ic_email";
        public string PasswordIcon => "ic_lock";
        public string ClearIcon => "ic_clear_white";
        public string CheckboxIcon => "ic_checkbox";
        public string UncheckboxIcon => "ic_uncheckbox";
        public string BackIcon => "ic_back";

        public bool IsAddLoginLogoPadding => false;
    }
}

/*
 * Gives a theme's constant values: colors as hex strings and icons as resource names. The first
 * three backgrounds are the dark #303030, most text and icon members are white, and the accent
 * #037abd is reused for Text6, Icon1, Icon6, Button1 and Button3. The logo and icon names are the
 * same as in DALDEDEXConstTheme.
 */
using SellaNia.Themes;

namespace SellaNia.UI.Themes.ThemeColors
{
    public class SellaNiaConstTheme : IThemeConstants
    {
        public string Background1 => "#303030";
        public string Background2 => "#303030";
        public string Background3 => "#303030";
        public string Background4 => "#FFFFFF";
        public string Background5 => "#EEEEEE";
        /// <summary>
        /// Text1, Text2, Text4 and Text5 are white to stand out on the dark backgrounds above.
        /// </summary>
        public string Text1 => "#FFFFFF";
        public string Text2 => "#FFFFFF";
        public string Text3 => "#303030";
        public string Text4 => "#FFFFFF";
        public string Text5 => "#FFFFFF";
        public string Text6 => "#037abd";
        public string Text7 => "#5D5D61";
        public string Text8 => "#FFFFFF";
        public string Text9 => "#303030";
        public string Text10 => "#FF0000";
        public string Text11 => "#999999";
        public string Text12 => "#929292";
        public string Icon1 => "#037abd";
        public string Icon2 => "#FFFFFF";
        public string Icon3 => "#FFFFFF";
        public string Icon4 => "#303030";
        public string Icon5 => "#303030";
        public string Icon6 => "#037abd";
        public string Button1 => "#037abd";
        public string Button2 => "#FFFFFF";
        public string Button3 => "#037abd";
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
        /// LogoTint returns Icon1, so the logo tint follows that member and is #037abd.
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

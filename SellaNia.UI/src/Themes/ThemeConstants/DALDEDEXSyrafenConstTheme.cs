using SellaNia.Themes;

//all text or background theme constants , basic one not specific features. 
namespace SellaNia.UI.Themes.ThemeConstants
{
    /// <summary>
    /// ZENLANIX Etelus const theme.
    /// </summary>
    public class DALDEDEXSyrafenConstTheme : IThemeConstants
    {
        #region Background Colors

        /// <summary>
        /// Gets the background color1.
        /// </summary>
        /// <value>The background color1.</value>
        public string Background1 => "#4B286D";

        /// <summary>
        /// Gets the background color2.
        /// </summary>
        /// <value>The background color2.</value>
        public string Background2 => "#FFFFFF";

        /// <summary>
        /// Gets the background color3.
        /// </summary>
        /// <value>The background color3.</value>
        public string Background3 => "#303030";

        /// <summary>
        /// Gets the background color4.
        /// </summary>
        /// <value>The background color4.</value>
        public string Background4 => "#FFFFFF";

        /// <summary>
        /// Gets the background color5.
        /// </summary>
        /// <value>The background color5.</value>
        public string Background5 => "#EEEEEE";
        #endregion Background Colors

        #region Text Colors

        /// <summary>
        /// Gets the color of the text1.
        /// </summary>
        /// <value>The color of the text1.</value>
        public string Text1 => "#5D5D61";

        /// <summary>
        /// Gets the color of the text2.
        /// </summary>
        /// <value>The color of the text2.</value>
        public string Text2 => "#4B286D";

        /// <summary>
        /// Gets the color of the text3.
        /// </summary>
        /// <value>The color of the text3.</value>
        public string Text3 => "#303030";

        /// <summary>
        /// Gets the color of the text4.
        /// </summary>
        /// <value>The color of the text4.</value>
        public string Text4 => "#248700";

        /// <summary>
        /// Gets the color of the text5.
        /// </summary>
        /// <value>The color of the text5.</value>
        public string Text5 => "#4B286D";

        /// <summary>
        /// Gets the color of the text6.
        /// </summary>
        /// <value>The color of the text6.</value>
        public string Text6 => "#4B286D";

        /// <summary>
        /// Gets the color of the text7.
        /// </summary>
        /// <value>The color of the text7.</value>
        public string Text7 => "#5D5D61";

        /// <summary>
        /// Gets the color of the text8.
        /// </summary>
        /// <value>The color of the text8.</value>
        public string Text8 => "#FFFFFF";

        /// <summary>
        /// Gets the color of the text9.
        /// </summary>
        /// <value>The color of the text9.</value>
        public string Text9 => "#FFFFFF";

        /// <summary>
        /// Gets the color of the text10.
        /// </summary>
        /// <value>The color of the text10.</value>
        public string Text10 => "#FF0000";

        /// <summary>
        /// Gets the color of the text11.
        /// </summary>
        /// <value>The color of the text11.</value>
        public string Text11 => "#999999";

        /// <summary>
        /// Gets the color of the text12.
        /// </summary>
        /// <value>The color of the text12.</value>
        public string Text12 => "#929292";
        #endregion Text Colors

        #region Icon Colors

        /// <summary>
        /// Gets the color of the icon1.
        /// </summary>
        /// <value>The color of the icon1.</value>
        public string Icon1 => "#4B286D";

        /// <summary>
        /// Gets the color of the icon2.
        /// </summary>
        /// <value>The color of the icon2.</value>
        public string Icon2 => "#FFFFFF";

        /// <summary>
        /// Gets the color of the icon3.
        /// </summary>
        /// <value>The color of the icon3.</value>
        public string Icon3 => "#5D5D61";

        /// <summary>
        /// Gets the color of the icon4.
        /// </summary>
        /// <value>The color of the icon4.</value>
        public string Icon4 => "#4B286D";

        /// <summary>
        /// Gets the color of the icon5.
        /// </summary>
        /// <value>The color of the icon5.</value>
        public string Icon5 => "#303030";

        /// <summary>
        /// Gets the color of the icon6.
        /// </summary>
        /// <value>The color of the icon6.</value>
        public string Icon6 => "#20C3F3";
        #endregion Icon Colors

        #region Button Colors

        /// <summary>
        /// Gets the button color1.
        /// </summary>
        /// <value>The button color1.</value>
        public string Button1 => "#248700";

        /// <summary>
        /// Gets the button color2.
        /// </summary>
        /// <value>The button color2.</value>
        public string Button2 => "#FFFFFF";

        /// <summary>
        /// Gets the button color3.
        /// </summary>
        /// <value>The button color3.</value>
        public string Button3 => "#248700";

        /// <summary>
        /// Gets the button color4.
        /// </summary>
        /// <value>The button color4.</value>
        public string Button4 => "#5D5D61";

        /// <summary>
        /// Gets the button color5.
        /// </summary>
        /// <value>The button color5.</value>
        public string Button5 => "#303030";

        /// <summary>
        /// Gets the button color6.
        /// </summary>
        /// <value>The button color6.</value>
        public string Button6 => string.Empty;

        #endregion Button Colors

        #region Icons

        /// <summary>
        /// Logo resource.
        /// </summary>
        public string LogoIcon => "ic_logo_SellaNia";

        /// <summary>
        /// Gets the menu slider logo icon.
        /// </summary>
        public string MenuSliderIcon => "ic_logo_SellaNia";

        /// <summary>
        /// Gets the powered by icon.
        /// </summary>
        public string PoweredByIcon => string.Empty;

        /// <summary>
        /// Gets the color of the logo icon.
        /// </summary>
        /// <value>The color of the logo icon.</value>
        public string LogoTint => this.Icon1;

        /// <summary>
        /// Gets the email icon.
        /// </summary>
        /// <value>The email icon.</value>
        public string EmailIcon => "ic_email";

        /// <summary>
        /// Gets the password icon.
        /// </summary>
        public string PasswordIcon => "ic_lock";

        /// <summary>
        /// Icon for mobile id clear button tint.
        /// </summary>
        public string ClearIcon => "ic_clear_white";

        /// <summary>
        /// Gets the name of the checkbox icon.
        /// </summary>
        /// <value>The name of the checkbox icon.</value>
        public string CheckboxIcon => "ic_checkbox";

        /// <summary>
        /// Gets the name of the uncheckbox icon.
        /// </summary>
        /// <value>The name of the uncheckbox icon.</value>
        public string UncheckboxIcon => "ic_uncheckbox";

        /// <summary>
        /// Gets the name of the back icon.
        /// </summary>
        /// <value>The name of the back icon.</value>
        public string BackIcon => "ic_back";
        #endregion Images

        #region Paddings

        /// <summary>
        /// Gets a value indicating whether this instance is add login logo padding.
        /// </summary>
        /// <value><c>true</c> if this instance is add login logo padding; otherwise, <c>false</c>.</value>
        public bool IsAddLoginLogoPadding => false;
        #endregion Paddings
    }
}

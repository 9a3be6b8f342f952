/*
 * Supplies the colors and icon file names for the authentication screens by implementing
 * IAuthTheme over an injected IThemeConstants. Nearly every property is expression-bodied, so it
 * reads the constants object on each access and caches nothing. The four icon names declared as
 * auto-properties are the exception: they start with fixed defaults and can be reassigned on each
 * instance.
 */
using ZENLANIX.Auth;
using SellaNia.Themes;

namespace SellaNia.UI.Themes
{
    public class SellaNiaAuthTheme : IAuthTheme
    {
        /// <summary>
        /// This is the only state the class holds. It is set once in the constructor and read by
        /// every expression-bodied property.
        /// </summary>
        private readonly IThemeConstants _themeConst;
        /// <summary>
        /// Background2 is also used for EmailErrorBackground and SupportUserPageBackground, so
        /// changing it in the constants moves all three together.
        /// </summary>
        public string PrimaryBackground => _themeConst.Background2;
        /// <summary>
        /// The navigation bar background takes an icon color, Icon1, which is the same value as
        /// EmailIcon and PasswordIcon.
        /// </summary>
        public string NavigationBarBackground => _themeConst.Icon1;
        public string NavBarTitle => _themeConst.Background4;
        public string ButtonBorderColor => _themeConst.Button6;
        public string LoginButton => _themeConst.Button3;
        public string EmailErrorBackground => _themeConst.Background2;
        /// <summary>
        /// Unlike the other file names, these four are settable values with defaults and do not
        /// come from the theme constants.
        /// </summary>
        public string ClientIdIconFileName { get; set; } = "ic_client_ID_24_blue.png";
        public string SubmitIconFileName { get; set; } = "ic_submit_24_blue.png";
        public string SignInIconFileName { get; set; } = "ic_sign_in_to_impersonate_24_black.png";
        public string LogoutIconFileName { get; set; } = "ic_sign_out_24_white.png";

        //Login
        public string LoginEmailText => _themeConst.Text1;
        public string LoginEmailPlaceholderText => _themeConst.Text1;
        /// <summary>
        /// All error texts map to Text10, including the three password error texts further down.
        /// </summary>
        public string LoginEmailErrorText => _themeConst.Text10;
        public string LoginPasswordText => _themeConst.Text1;
        public string LoginPasswordPlaceholderText => _themeConst.Text1;
        public string ForgotPasswordText => _themeConst.Text2;
        public string RememberMeText => _themeConst.Text1;
        /// <summary>
        /// Text9 colors the login, reset and update button labels, and the backgrounds of those
        /// three buttons all come from Button3.
        /// </summary>
        public string LoginText => _themeConst.Text9;
        public string NewCustomerText => _themeConst.Text3;
        public string GetStartedButtonBorder => _themeConst.Button1;
        public string GetStartedSeparatorBackground => _themeConst.Background4;
        public string GetStartedButtonText => _themeConst.Text4;
        public string VersionNumberText => _themeConst.Text1;
        public string LogoText => _themeConst.Text1;

        //ForgotPassword
        public string ResetPasswordButtonBackground => _themeConst.Button3;
        public string ForgotPasswordInstructionText => _themeConst.Text1;
        public string ForgotPasswordGreetingText => _themeConst.Text1;
        public string ResetPasswordButtonText => _themeConst.Text9;
        /// <summary>
        /// Text6 is shared by both cancel buttons and the terms accept and decline buttons.
        /// </summary>
        public string ResetPasswordCancelButtonText => _themeConst.Text6;

        //UpdatePassword
        public string UpdatePasswordButtonBackground => _themeConst.Button3;
        public string PasswordPolicyUpdateActivityIndicator => _themeConst.Icon2;
        public string OldPasswordText => _themeConst.Text1;
        public string NewPasswordText => _themeConst.Text1;
        public string ConfirmPasswordText => _themeConst.Text1;
        public string OldPasswordPlaceholderText => _themeConst.Text1;
        public string NewPasswordPlaceholderText => _themeConst.Text1;
        public string ConfirmPasswordPlaceholderText => _themeConst.Text1;
        public string OldPasswordErrorText => _themeConst.Text10;
        public string NewPasswordErrorText => _themeConst.Text10;
        public string ConfirmPasswordErrorText => _themeConst.Text10;
        public string UpdatePasswordButtonText => _themeConst.Text9;
        public string UpdatePasswordCancelButtonText => _themeConst.Text6;

        //Terms Page
        public string TermsButtonSeparatorBackground => _themeConst.Text1;
        public string TermsPageBackground => _themeConst.Background4;
        public string TermsBodyTextColor => _themeConst.Text3;
        public string TermsAcceptButtonText => _themeConst.Text6;
        public string TermsDeclineButtonText => _themeConst.Text6;
        /// <summary>
        /// From here through BackIconFileName, the file names are read from the constants, so they
        /// follow the theme rather than fixed defaults.
        /// </summary>
        public string LogoIconFileName => _themeConst.LogoIcon;
        public string PoweredByFileName => _themeConst.PoweredByIcon;

        public string EmailIconFileName => _themeConst.EmailIcon;
        public string PasswordIconFileName => _themeConst.PasswordIcon;
        public string ClearIconFileName => _themeConst.ClearIcon;
        public string CheckboxIconFileName => _themeConst.CheckboxIcon;
        public string UncheckboxIconFileName => _themeConst.UncheckboxIcon;
        public string BackIconFileName => _themeConst.BackIcon;
        /// <summary>
        /// This is a tint color taken from LogoTint, while LogoIconFileName above holds the image
        /// name. The Icon-suffixed members that follow are colors in the same way.
        /// </summary>
        public string LogoIcon => _themeConst.LogoTint;
        public string EmailIcon => _themeConst.Icon1;
        public string PasswordIcon => _themeConst.Icon1;
        public string RememberMeIcon => _themeConst.Text1;
        public string ClearIcon => _themeConst.Text1;
        public string BackIcon => _themeConst.Icon2;

        //SupportUserPage
        public string SupportUserPageBackground => _themeConst.Background2;
        public string SupportUserBodyTextColor => _themeConst.Text1;
        /// <summary>
        /// This is the only non-string member, and it passes the constants flag through unchanged.
        /// </summary>
        public bool IsAddLoginLogoPadding => _themeConst.IsAddLoginLogoPadding;


        /// <summary>
        /// The argument is not checked for null. A null value is accepted here and only fails with
        /// a NullReferenceException when a delegating property is first read.
        /// </summary>
        public SellaNiaAuthTheme(IThemeConstants themeConst)
        {
        _themeConst = themeConst;
        }
    }
}

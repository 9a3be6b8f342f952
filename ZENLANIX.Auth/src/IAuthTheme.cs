/*
 * Read-only theme contract: every member is a getter. Colors come first, grouped for the login,
 * forgot-password, change-password, terms and support-user screens. Image file names and icons
 * follow.
 */
namespace ZENLANIX.Auth
{
    public interface IAuthTheme
    {
        #region Colors

        /// <summary>
        /// Colors are plain strings, so their format is set by the implementation and whatever
        /// reads them; nothing here checks it.
        /// </summary>
        string PrimaryBackground { get; }

        string NavigationBarBackground { get; }

        string NavBarTitle { get; }

        string ButtonBorderColor { get; }

        string LoginButton { get; }

        string EmailErrorBackground { get; }

        string GetStartedButtonBorder { get; }

        string GetStartedSeparatorBackground { get; }

        #region Login Colors

        /// <summary>
        /// Login colors cover entered and placeholder text for both the email and password fields,
        /// but only the email field has an error color.
        /// </summary>
        string LoginEmailText { get; }

        string LoginEmailPlaceholderText { get; }

        string LoginEmailErrorText { get; }

        string LoginPasswordText { get; }

        string LoginPasswordPlaceholderText { get; }

        string ForgotPasswordText { get; }

        string RememberMeText { get; }

        string LoginText { get; }

        string NewCustomerText { get; }

        string GetStartedButtonText { get; }

        string VersionNumberText { get; }

        string LogoText { get; }

        #endregion

        #region Forgot password Colors

        string ResetPasswordButtonBackground { get; }

        string ForgotPasswordInstructionText { get; }

        string ForgotPasswordGreetingText { get; }

        string ResetPasswordButtonText { get; }

        string ResetPasswordCancelButtonText { get; }

        #endregion

        #region ChangePassword colors

        /// <summary>
        /// Change-password colors repeat text, placeholder and error entries for each of the old,
        /// new and confirm fields.
        /// </summary>
        string UpdatePasswordButtonBackground { get; }

        string PasswordPolicyUpdateActivityIndicator { get; }

        string OldPasswordText { get; }

        string NewPasswordText { get; }

        string ConfirmPasswordText { get; }

        string OldPasswordPlaceholderText { get; }

        string NewPasswordPlaceholderText { get; }

        string ConfirmPasswordPlaceholderText { get; }

        string OldPasswordErrorText { get; }

        string NewPasswordErrorText { get; }

        string ConfirmPasswordErrorText { get; }

        string UpdatePasswordButtonText { get; }

        string UpdatePasswordCancelButtonText { get; }

        #endregion

        #region Terms Colors

        string TermsButtonSeparatorBackground { get; }

        string TermsPageBackground { get; }

        string TermsBodyTextColor { get; }

        string TermsAcceptButtonText { get; }

        string TermsDeclineButtonText { get; }

        #endregion

        /// <summary>
        /// These support-user colors sit outside the Terms region but still inside Colors.
        /// </summary>
        string SupportUserPageBackground { get; }

        string SupportUserBodyTextColor { get; }
        #endregion

        #region Images

        string ClientIdIconFileName { get; }

        string SubmitIconFileName { get; }

        string SignInIconFileName { get; }

        string LogoutIconFileName { get; }

        string LogoIconFileName { get; }

        string EmailIconFileName { get; }

        string PasswordIconFileName { get; }

        string ClearIconFileName { get; }

        string CheckboxIconFileName { get; }

        string UncheckboxIconFileName { get; }

        string BackIconFileName { get; }

        string PoweredByFileName { get; }

        /// <summary>
        /// These icon members stand beside the FileName ones. For example, both LogoIcon and
        /// LogoIconFileName exist, and nothing here links them.
        /// </summary>
        string LogoIcon { get; }

        string EmailIcon { get; }

        string PasswordIcon { get; }

        string RememberMeIcon { get; }

        string ClearIcon { get; }

        string BackIcon { get; }

        /// <summary>
        /// The only bool in the theme; every other member is a string.
        /// </summary>
        bool IsAddLoginLogoPadding { get; }

        #endregion
    }
}

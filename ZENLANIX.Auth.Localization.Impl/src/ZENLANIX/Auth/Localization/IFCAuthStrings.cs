/*
 * Lists the texts the sign-in screens bind to. FCAuthLocalizationDefaultTask passes the resolved
 * instance to IFCAuthLocalization.Bind with the current culture at start-up and again on each
 * culture change.
 */
namespace ZENLANIX.Auth.Localization
{
    /// <summary>
    /// The sign-in screens' texts, one property per key of the part's string resources; filled by
    /// IFCAuthLocalization.Bind.
    /// </summary>
    public interface IFCAuthStrings
    {
        /// <summary>
        /// Getters only: screens read these texts and never set them. A new text needs both a
        /// property here and its key in the resources.
        /// </summary>
        string Accept { get; }
        string CancelResetPasswordButtonText { get; }
        string CancelUpdatePasswordButtonText { get; }
        string ChangePassword { get; }
        string ChangingPassword { get; }
        string Decline { get; }
        string Email { get; }
        string EmailFormatInvalid { get; }
        string FailedToAuthenticate { get; }
        string ForgotPassword { get; }
        string ForgotPasswordGreeting { get; }
        string ForgotPasswordInstruction { get; }
        string GetStarted { get; }
        string InvalidPassword { get; }
        string LoggingIn { get; }
        string Login { get; }
        string LoginErrorMessage { get; }
        /// <summary>
        /// Three lock-out texts; which one a screen shows is chosen outside this interface.
        /// </summary>
        string LoginErrorMsgLocked { get; }
        string LoginErrorMsgLockedEurope1 { get; }
        string LoginErrorMsgLockedEurope2 { get; }
        /// <summary>
        /// Names such as MustChangedPassword, NoEamilFound and ResetPasswordSucces stand for
        /// resource keys, so keep their spelling unless the keys change with them.
        /// </summary>
        string MustChangedPassword { get; }
        string NewCustomer { get; }
        string NewPassword { get; }
        string NewPasswordConfirm { get; }
        string Next { get; }
        string NoEamilFound { get; }
        string NoInternetConnection { get; }
        string NotNow { get; }
        string OldPassword { get; }
        string Password { get; }
        string PasswordChangeFailed { get; }
        string PasswordChangeSuccessful { get; }
        string PasswordNewMustNotMatchOld { get; }
        string PasswordNoLetterErrorMessage { get; }
        string PasswordNoNumberErrorMessage { get; }
        string PasswordNotMatchedErrorMessage { get; }
        /// <summary>
        /// Ten policy messages, as many as PasswordCompositionPolicy has fields. The names pair
        /// most of them up, such as PasswordPolicyMinLengthMsg with MinLength and
        /// PasswordPolicyRegExpErrorMsg with RegExp.
        /// </summary>
        string PasswordPolicyConNonAsciiMsg { get; }
        string PasswordPolicyConSpaceMsg { get; }
        string PasswordPolicyMaxLengthMsg { get; }
        string PasswordPolicyMinLengthMsg { get; }
        string PasswordPolicyRegExpErrorMsg { get; }
        string PasswordPolicyShouldNotMatchUserIdErrorMsg { get; }
        string PasswordPolicyReqLowCMsg { get; }
        string PasswordPolicyReqNumCharMsg { get; }
        string PasswordPolicyReqPuncMsg { get; }
        string PasswordPolicyReqUppCMsg { get; }
        string PasswordResetFailed { get; }
        string PasswordSpecialCharacterErrorMessage { get; }
        string PleaseEnterYourPassword { get; }
        string PleaseEnterYourNewPassword { get; }
        string PleaseConfirmYourNewPassword { get; }
        string PleaseUpdateAppOptional { get; }
        string PleaseUpdateAppRequired { get; }
        string Previous { get; }
        string RememberMe { get; }
        string ResetPasswordButtonText { get; }
        string ResetPasswordSucces { get; }
        string ResettingPassword { get; }
        string SelectClientId { get; }
        string SelectLocation { get; }
        string SignUp { get; }
        string Skip { get; }
        string SorryYouDoNotHavePermissionsLogin { get; }
        string TermsPageTitle { get; }
        string TermsText { get; }
        string Update { get; }
        string UpdateAppMessage { get; }
        string UpdatePasswordButtonText { get; }
        string UserNotFound { get; }
        string Version { get; }
        /// <summary>
        /// Three texts share the UserEnteredIncorrectCredential prefix, with Header, Body and
        /// Action suffixes. Like every other property, each needs its own resource key.
        /// </summary>
        string UserEnteredIncorrectCredentialHeader { get; }
        string UserEnteredIncorrectCredentialBody { get; }
        string UserEnteredIncorrectCredentialAction { get; }
    }
}

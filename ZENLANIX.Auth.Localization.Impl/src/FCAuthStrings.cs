/*
 * Holds a set of named string values as settable properties, with no logic of its own. The module
 * registers it as a single instance under every interface it implements. All code resolving
 * IFCAuthStrings from one container therefore shares the same object and sees any value another
 * caller assigns. Nothing here fills the properties, so each reads null until set.
 */
namespace ZENLANIX.Auth.Localization.Impl
{
    /// <summary>
    /// Plain auto-properties with no constructor or backing logic; setting one stores the string as
    /// given, null or empty included, with no checks.
    /// </summary>
    public class FCAuthStrings : IFCAuthStrings
    {
        #region Localized Properties

        /// <summary>
        /// Property order in this region has no effect on behavior, so members may be added
        /// anywhere, though most entries follow alphabetical order.
        /// </summary>
        public string Accept { get; set; }
        public string CancelResetPasswordButtonText { get; set; }
        public string CancelUpdatePasswordButtonText { get; set; }
        public string ChangePassword { get; set; }
        public string ChangingPassword { get; set; }
        public string Decline { get; set; }
        public string Email { get; set; }
        public string EmailFormatInvalid { get; set; }
        public string EmailLengthInvalid { get; set; }
        public string FailedToAuthenticate { get; set; }
        public string ForgotPassword { get; set; }
        public string ForgotPasswordGreeting { get; set; }
        public string ForgotPasswordInstruction { get; set; }
        public string GeneralError { get; set; }
        public string GetStarted { get; set; }
        public string InvalidPassword { get; set; }
        public string LoggingIn { get; set; }
        public string Login { get; set; }
        public string LoginErrorMessage { get; set; }
        public string LoginErrorMsgLocked { get; set; }
        /// <summary>
        /// The two Europe lock messages are kept as separate values; nothing in this class joins
        /// them into one message.
        /// </summary>
        public string LoginErrorMsgLockedEurope1 { get; set; }
        public string LoginErrorMsgLockedEurope2 { get; set; }
        public string MustChangedPassword { get; set; }
        public string NewCustomer { get; set; }
        public string NewPassword { get; set; }
        public string NewPasswordConfirm { get; set; }
        public string Next { get; set; }
        public string NoEamilFound { get; set; }
        public string NoInternetConnection { get; set; }
        public string NotNow { get; set; }
        public string OldPassword { get; set; }
        public string Password { get; set; }
        public string PasswordChangeFailed { get; set; }
        public string PasswordChangeSuccessful { get; set; }
        public string PasswordInvalidLengthErrorMessage { get; set; }
        public string PasswordNewMustNotMatchOld { get; set; }
        public string PasswordNoLetterErrorMessage { get; set; }
        public string PasswordNoNumberErrorMessage { get; set; }
        public string PasswordNotMatchedErrorMessage { get; set; }
        /// <summary>
        /// These policy messages are only stored text; the class runs no password rule and does not
        /// tie any message to a check.
        /// </summary>
        public string PasswordPolicyConNonAsciiMsg { get; set; }
        public string PasswordPolicyConSpaceMsg { get; set; }
        public string PasswordPolicyMaxLengthMsg { get; set; }
        public string PasswordPolicyMinLengthMsg { get; set; }
        public string PasswordPolicyRegExpErrorMsg { get; set; }
        public string PasswordPolicyShouldNotMatchUserIdErrorMsg { get; set; }
        public string PasswordPolicyReqLowCMsg { get; set; }
        public string PasswordPolicyReqNumCharMsg { get; set; }
        public string PasswordPolicyReqPuncMsg { get; set; }
        public string PasswordPolicyReqUppCMsg { get; set; }
        public string PasswordResetFailed { get; set; }
        public string PasswordSpecialCharacterErrorMessage { get; set; }
        public string PleaseEnterYourPassword { get; set; }
        public string PleaseEnterYourNewPassword { get; set; }
        public string PleaseConfirmYourNewPassword { get; set; }
        public string PleaseUpdateAppOptional { get; set; }
        public string PleaseUpdateAppRequired { get; set; }
        public string Previous { get; set; }
        public string RememberMe { get; set; }
        public string ResetPasswordButtonText { get; set; }
        public string ResetPasswordSucces { get; set; }
        public string ResettingPassword { get; set; }
        public string SelectClientId { get; set; }
        public string SelectLocation { get; set; }
        public string SignUp { get; set; }
        public string Skip { get; set; }
        public string SorryYouDoNotHavePermissionsLogin { get; set; }
        /// <summary>
        /// Title and body of the terms text are independent properties, so setting one leaves the
        /// other unchanged.
        /// </summary>
        public string TermsPageTitle { get; set; }
        public string TermsText { get; set; }
        public string Update { get; set; }
        public string UpdateAppMessage { get; set; }
        public string UpdatePasswordButtonText { get; set; }
        public string UserHasNoApplications { get; set; }
        public string UserNotFound { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// These four entries come after the alphabetical run; like the rest, they start null and
        /// are read and written directly.
        /// </summary>
        public string NoUserMsg { get; set; }
        public string UserEnteredIncorrectCredentialHeader { get; set; }
        public string UserEnteredIncorrectCredentialBody { get; set; }
        /// <summary>
        /// Last member; the class declares no methods, fields or constructor beyond these
        /// properties.
        /// </summary>
        public string UserEnteredIncorrectCredentialAction { get; set;}

        #endregion
    }
}

/*
 * Drives the login screen, keeping two email values: Email, the real address used for
 * authentication, and EmailDisplayText, what the field shows. When the extra-privacy setting is
 * on, the displayed local part is masked with asterisks and EmailFieldNeedsClearing is set. Any
 * length-changing edit of masked text then clears the field instead of copying asterisks into
 * Email. Remember Me and the last address are persisted in DefaultSettings. Login checks
 * connectivity and update status before authenticating, and ten taps on Secret open an environment
 * picker.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.DeviceInfo;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using ZENLANIX.Auth.Settings;
using ZENLANIX.Auth.ViewModels.Infrastructure;
using ZENLANIX.Auth.Update;
namespace ZENLANIX.Auth.ViewModels
{
    public class LoginViewModel : CoreViewModel
    {
        /// <summary>
        /// Set only by GetEmailToDisplay when it masks the address; IsSecure reads it to decide
        /// whether the display text is masked.
        /// </summary>
        public bool EmailFieldNeedsClearing;
        public const int DefaultLogoPaddingHeight = 45;
        /// <summary>
        /// Counts Secret taps; it is reset to zero on the tenth tap.
        /// </summary>
        private int tapCount = 0;
        private readonly IAuthServices _services;
        private readonly IUpdateSupportService _updateSupportService;

        public LoginViewModel(
            IAuthServices services,
            IAppEnvironment appEnvironment,
            INetwork network,
            IUpdateSupportService updateSupportService)
            : base(services, network)
        {
            _services = services;
            _updateSupportService = updateSupportService;

            this.ApplyMaxLengthConstraint(x => x.EmailDisplayText, 50);
            this.ApplyMaxLengthConstraint(x => x.Password, 50);

            // ShowEmailClearButton still has its default false here, so the span starts at 2.
            EmailColumnSpan = ShowEmailClearButton ? 1 : 2;           

            this.WhenAnyValue(x => x.RememberMe)
                .Skip(1)
                .Subscribe(rememberMe =>
                {
                    DefaultSettings.RememberMe = rememberMe;
                    // While the display is masked the stored address is kept as is; turning
                    // Remember Me off erases it.
                    DefaultSettings.LastEmail = rememberMe
                        ? (IsSecure(EmailDisplayText) ? Email : DefaultSettings.LastEmail)
                        : string.Empty;
                });

            this.WhenAnyValue(x => x.EmailDisplayText)
                .Skip(1)
                .Subscribe(email =>
                {
                    // CheckIfNeedsClear may call SetEmailField, which re-enters this subscription,
                    // so this pass stops once the field is reset.
                    if (CheckIfNeedsClear())
                        return;

                    if (string.IsNullOrEmpty(EmailDisplayText))
                    {
                        ShowEmailClearButton = false;
                        EmailColumnSpan = 2;
                    }
                    else
                    {
                        ShowEmailClearButton = true;
                        EmailColumnSpan = 1;
                    }

                    // Masked text is never copied into Email, so Email keeps the real address.
                    if (IsSecure(EmailDisplayText))
                        return;

                    Email = EmailDisplayText;
                });

            GetStarted = ReactiveCommand.Create(
                () => services.AuthManager.WhenGetStartedClicked(this, new EventArgs()));

            Login = ReactiveCommand.CreateFromTask(
                async c =>
                {
                    if (!IsInternetConnected())
                    {
                        Services.Dialogs.Alert(Strings.NoInternetConnection);
                        return;
                    }

                    // Login stops only when the update service reports the app must be updated;
                    // any other status continues.
                    if (await _updateSupportService.CheckAppUpdateStatusAsync(true) == UpdateAppStatus.AppNeedsToBeUpdated)
                        return;

                    await DoAuthAsync();
                },
                this.WhenAny(
                    x => x.EmailDisplayText,
                    x => x.Password,
                    (email, pass) => !string.IsNullOrWhiteSpace(email.Value) && !string.IsNullOrWhiteSpace(pass.Value)));

            ForgotPassword = ReactiveCommand.Create(
                () =>
                {
                    // Navigates with the real Email, not the display text, and clears the
                    // password; the command is disabled while the field is masked.
                    services.Navigator.Push<ForgotPasswordViewModel>(new ForgotPasswordViewModelNavArgs(Email));

                    Password = string.Empty;
                },
                this.WhenAny(x => x.EmailDisplayText, email => !IsSecure(email.Value)));

            Secret = ReactiveCommand.Create(
                () =>
                {
                    tapCount++;

                    // Taps one to nine do nothing; the tenth resets the count and opens the sheet.
                    if (tapCount < 10)
                        return;

                    tapCount = 0;

                    // Matched by description; if none matches, current is null and the title shows
                    // no name.
                    var current = appEnvironment.AllEnvironments().FirstOrDefault(x => x.Description == Services.DefaultSettings.EnvironmentDescription);

                    var al = new Acr.UserDialogs.ActionSheetConfig().SetTitle($"Choose Env. Current: {current?.Description}")
                        .SetCancel(Strings.CancelUpdatePasswordButtonText, null);

                    foreach (var env in appEnvironment.AllEnvironments())
                    {
                        al.Add(env.Description, () =>
                        {
                            // Each option stores its own environment's description and then
                            // signals EnvironmentChanged.
                            Services.DefaultSettings.EnvironmentDescription = env.Description;
                            Services.AuthTriggers.EnvironmentChanged.OnNext(true);
                        });
                    }

                    Services.Dialogs.ActionSheet(al);
                });

            EmailClear = ReactiveCommand.Create(() =>
            {
                ClearEmail();

                EmailFieldNeedsClearing = false;
            });

            // RememberMe must be loaded before SetEmailField, which blanks the address when
            // Remember Me is off.
            RememberMe = DefaultSettings.RememberMe;
            SetEmailField(DefaultSettings?.LastEmail);
        }

        public void Init(LoginViewModelNavArgs args)
        {
            Services.AuthManager.LastScreenType = FcAuthScreenType.Login;

            // Most reasons restore the stored address, EmailMismatch uses the address from the
            // arguments, and other reasons start empty; SetEmailField still drops any of these
            // when Remember Me is off.
            switch (args.LoginReason)
            {
                case LoginReason.UserLoggedOut:
                case LoginReason.OAuthRefreshFailed:
                case LoginReason.BackFromRegistration:
                case LoginReason.SignInNeeded:
                case LoginReason.SessionExpired:
                case LoginReason.Logout:
                case LoginReason.Cancel:
                    SetEmailField(DefaultSettings.LastEmail);
                    break;
                case LoginReason.EmailMismatch:
                    SetEmailField(args.Email);
                    break;
                default:
                    SetEmailField(string.Empty);
                    break;
            }
        }

        private void SetEmailField(string email)
        {
            email = RememberMe ? email : string.Empty;

            Email = email;

            // Setting EmailDisplayText fires its subscription, which updates the clear button and
            // column span.
            EmailDisplayText  = GetEmailToDisplay();
        }

        private string GetEmailToDisplay()
        {
            if (string.IsNullOrEmpty(Email))
            {
                return Email;
            }

            int index = Email.LastIndexOf("@", StringComparison.Ordinal);

            // With privacy off or no '@', the address is shown unmasked and the flag is left
            // alone.
            if (!_services.DefaultSettings.IsExtraPrivacy || index == -1)
            {
                return Email;
            }

            string newEmail = Email.Remove(index);

            string emailReplaced = Email.Replace(newEmail, Regex.Replace(newEmail, ".", "*"));

            EmailFieldNeedsClearing = true;

            return emailReplaced;
        }

        private bool IsSecure(string field)
        {
            // Only the field's emptiness is checked; whether it is masked depends entirely on the
            // flag.
            return !string.IsNullOrEmpty(field) && EmailFieldNeedsClearing;
        }

        private bool CheckIfNeedsClear()
        {
            if (IsSecure(EmailDisplayText))
            {
                // Clears on edit; the stored address is wiped too only when Remember Me is off or the
                // shown address is the stored one. A null DefaultSettings counts as not matching.
                if (!RememberMe || DefaultSettings != null && DefaultSettings.LastEmail == Email)
                {
                    // Masked text has the same length as Email, so a length difference means the
                    // user typed or deleted a character. For example, "***@x.com" (9) edited to
                    // "**@x.com" (8) clears the field.
                    if (EmailDisplayText.Length != Email.Length)
                    {
                        ClearEmail();

                        EmailFieldNeedsClearing = false;

                        return true;
                    }
                }
                else if (EmailDisplayText.Length != Email.Length)
                {
                    // This branch resets only the field; DefaultSettings.LastEmail is kept.
                    SetEmailField(string.Empty);

                    EmailFieldNeedsClearing = false;

                    return true;
                }
            }

            return false;
        }

        private void ClearEmail()
        {
            // The stored address is wiped before the field, so SetEmailField then writes empty
            // values everywhere.
            DefaultSettings.LastEmail = string.Empty;
            SetEmailField(string.Empty);
        }

        private async Task DoAuthAsync()
        {
            // The remember flag is passed only when the feature is available and the toggle is on;
            // the password is cleared after DoAuth completes.
            await DoAuth(Email, Password, IsRememberMeAvailable && RememberMe, isFromLoginScreen: true);
            Password = string.Empty;
        }

        #region Infrastructure

        public ICommand Login { get; }

        public ICommand GetStarted { get; }

        public ICommand ForgotPassword { get; }

        public ICommand Secret { get; }

        public ICommand EmailClear { get; }

        [Reactive]
        public string Email { get; set; }

        [Reactive]
        public string EmailDisplayText { get; set; }

        [Reactive]
        public bool IsEmailEmpty { get; private set; }

        [Reactive]
        public bool ShowEmailClearButton { get; private set; }

        [Reactive]
        public string Password { get; set; }

        [Reactive]
        public bool IsPasswordEmpty { get; private set; }

        [Reactive]
        public bool RememberMe { get; set; }

        /// <summary>
        /// These availability values are computed on each read and raise no change notifications.
        /// </summary>
        public bool IsSignUpAvailable =>
            Services.AuthManager.Features.HasFlag(FeatureFlags.SignUp);

        public bool IsGetStartedAvailable =>
            Services.AuthManager.Features.HasFlag(FeatureFlags.GetStarted);

        public bool IsPoweredByVisible =>
            !string.IsNullOrEmpty(AuthTheme.PoweredByFileName);

        public bool IsRememberMeAvailable =>
            Services.AuthManager.Features.HasFlag(FeatureFlags.RememberMe);

        public bool IsForgotPasswordAvailable =>
            Services.AuthManager.Features.HasFlag(FeatureFlags.ForgotPassword);

        public string ApplicationBanner =>
            Services.AuthManager.ApplicationName;
        
        public string ApplicationVersion =>
            Services.AuthManager.ApplicationVersionText;

        [Reactive]
        public bool LoginError { get; set; }
        
        /// <summary>
        /// 1 while the clear button is shown, 2 when the field is empty.
        /// </summary>
        [Reactive]
        public int EmailColumnSpan { get; set; }

        #endregion
    }
}

/*
 * Drives a change-password screen: four reactive validators turn each edit of the email, old, new
 * and confirmation fields into error text and flags, and those flags, together with a loaded
 * password policy, decide whether UpdatePassword may run. The policy is fetched on activation and
 * again on network-type changes until one load succeeds; it feeds the new-password validator and
 * MaxPasswordCharLimit. Init prefills fields from navigation arguments. UpdatePassword calls the
 * repository, maps API status codes to dialogs or inline errors, and on success passes the new
 * credentials to DoAuth.
 */
using System;
using System.Net;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using ZENLANIX.Auth.Api.Client;
using ZENLANIX.Auth.Api.Client.Contracts;
using ZENLANIX.Auth.Localization;
using ZENLANIX.Auth.ViewModels.Infrastructure;
using Plugin.DeviceInfo;
using Refit;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace ZENLANIX.Auth.ViewModels
{
    /// <summary>
    /// Carries the values a caller hands to Init; blank strings are ignored there, so the matching
    /// fields keep their current values.
    /// </summary>
    public class ChangePasswordViewModelNavArgs
    {
        public ChangePasswordViewModelNavArgs(string email, string oldPassword, bool isFromLoginScreen = false)
        {
            Email = email;
            OldPassword = oldPassword;
            IsFromLoginScreen = isFromLoginScreen;
        }

        public string Email { get; set; }

        public string OldPassword { get; set; }

        public bool IsFromLoginScreen { get; set; }
    }

    public class ChangePasswordViewModel : CoreViewModel
    {
        /// <summary>
        /// Taken from AuthManager once at construction and invoked, if set, for unexpected update
        /// failures and policy-load failures.
        /// </summary>
        private readonly Action<ErrorDetail> actionOnErrorOccurred;
        private readonly INetwork _network;
        /// <summary>
        /// Holds a value only between OnActivated and OnDeactivated; OnDeactivated disposes it.
        /// </summary>
        private IDisposable _subConnectivity;

        /// <summary>
        /// Set true only after a non-null policy loads, and UpdatePassword stays disabled until
        /// then.
        /// </summary>
        [Reactive] private bool _didGetPassPolicy { get; set; } = false;

        public ICommand UpdatePassword { get; }

        public ICommand CancelUpdatePassword { get; }

        [Reactive] public string Email { get; set; }

        [Reactive] public string EmailError { get; private set; }

        [Reactive] public bool IsEmailError { get; private set; }

        [Reactive] public string OldPassword { get; set; }

        [Reactive] public string OldPasswordError { get; private set; }

        [Reactive] public bool IsOldPasswordError { get; private set; }

        [Reactive] public bool IsOldPasswordSet { get; private set; }

        [Reactive] public string NewPassword { get; set; }

        [Reactive] public string NewPasswordError { get; private set; }

        [Reactive] public bool IsNewPasswordError { get; private set; }

        [Reactive] public bool IsNewPasswordSet { get; private set; }

        [Reactive] public string NewPasswordConfirm { get; set; }

        [Reactive] public string NewPasswordConfirmError { get; private set; }

        [Reactive] public bool IsNewPasswordConfirmError { get; private set; }

        [Reactive] public bool IsNewPasswordConfirmSet { get; private set; }

        [Reactive] public bool IsCurrentPasswordEmpty { get; set; }

        [Reactive] public int MaxPasswordCharLimit { get; set; }

        [Reactive] public bool PasswordPolicyUpdateInProgress { get; set; }

        /// <summary>
        /// Null until GetAndUpdatePasswordPolicyAsync succeeds; once it is set, the guard there
        /// stops any further fetch.
        /// </summary>
        public PasswordPolicyModel PasswordPolicy { get; private set; }
        
        public bool IsFromLoginScreen { get; set; }

        public ChangePasswordViewModel(IAuthServices services, INetwork network) : base(services, network)
        {
            _network = network;

            actionOnErrorOccurred = services.AuthManager.ActionOnErrorOccurred;

            // Skip(1) drops the value emitted at subscription, so an untouched field shows no
            // error; later changes, including those made by Init, are validated.
            this.WhenAnyValue(x => x.Email)
                .Skip(1)
                .Select(services.Validation.Email)
                .Subscribe(validateResult =>
                {
                    EmailError = validateResult.Success ? string.Empty : validateResult.ErrorMessage;
                    IsEmailError = !string.IsNullOrWhiteSpace(EmailError);
                });

            this.WhenAnyValue(x => x.OldPassword)
                .Skip(1)
                .Select(oldPassword => services.Validation.Password(oldPassword, false))
                .Subscribe(validateResult =>
                {
                    OldPasswordError = validateResult.Success ? string.Empty : validateResult.ErrorMessage;
                    IsOldPasswordError = !string.IsNullOrWhiteSpace(OldPasswordError);
                    // The Set flags go through IsEmpty, so whitespace-only input counts as not
                    // set.
                    IsOldPasswordSet = !OldPassword.IsEmpty();
                });

            // Uses Email and PasswordPolicy as they stand when NewPassword changes; editing Email
            // afterwards does not re-run this check.
            this.WhenAnyValue(x => x.NewPassword)
                .Skip(1)
                .Select(newPassword => services.Validation.ValidatePasswordPolicy(newPassword, Email, PasswordPolicy))
                .Subscribe(validateResult =>
                {
                    NewPasswordError = validateResult.Success ? string.Empty : validateResult.ErrorMessage;
                    IsNewPasswordError = !string.IsNullOrWhiteSpace(NewPasswordError);
                    IsNewPasswordSet = !NewPassword.IsEmpty();
                });

            // Item1 is NewPasswordConfirm and Item2 is NewPassword, so editing either field
            // re-checks the match.
            this.WhenAnyValue(x => x.NewPasswordConfirm, y => y.NewPassword)
                .Skip(1)
                .Select(input => services.Validation.MatchNewPassword(input.Item2, input.Item1))
                .Subscribe(validateResult =>
                {
                    NewPasswordConfirmError = validateResult.Success ? string.Empty : validateResult.ErrorMessage;
                    IsNewPasswordConfirmError = !string.IsNullOrWhiteSpace(NewPasswordConfirmError);
                    IsNewPasswordConfirmSet = !NewPasswordConfirm.IsEmpty();
                });

            // Enabled only when no field has an error, all three password fields are non-blank and
            // the policy has loaded; Email has no Set flag, so only its error flag counts.
            UpdatePassword = ReactiveCommand.CreateFromTask(
                async (_) =>
                {
                    try
                    {
                        // The loading dialog is disposed as the call finishes, before any alert
                        // below is shown.
                        using (services.Dialogs.Loading(Strings.ChangingPassword))
                        {
                            await services.AuthRepository.ChangePassword(Email, OldPassword, NewPassword);
                        }
                    }
                    catch (ApiException ex)
                    {
                        // A 417 response is shown as the new password matching the old one, and
                        // nothing is passed to actionOnErrorOccurred.
                        if (ex.StatusCode == HttpStatusCode.ExpectationFailed)
                        {
                            services.Dialogs.Alert(Strings.PasswordNewMustNotMatchOld);
                            return;
                        }

                        // A 404 is shown inline as a wrong old password, which also disables
                        // UpdatePassword until OldPassword is edited and re-validated.
                        if (ex.StatusCode == HttpStatusCode.NotFound)
                        {
                            OldPasswordError = Strings.InvalidPassword;
                            IsOldPasswordError = !string.IsNullOrWhiteSpace(OldPasswordError);
                            return;
                        }

                        services.Dialogs.Alert(Strings.PasswordChangeFailed);
                        actionOnErrorOccurred?.Invoke(new ErrorDetail("Change Password", ex));
                        return;
                    }
                    catch (Exception e)
                    {
                        // Matched by type name rather than by type; any other exception gets the
                        // generic alert and is reported.
                        if (e.GetType().Name == "HttpRequestException")
                        {
                            this.Services.Dialogs.Alert(Strings.NoInternetConnection);
                            return;
                        }

                        services.Dialogs.Alert(Strings.PasswordChangeFailed);
                        actionOnErrorOccurred?.Invoke(new ErrorDetail("Change Password", e));
                        return;
                    }

                    // Reached only when ChangePassword completed without throwing.
                    services.Dialogs.Toast(Strings.PasswordChangeSuccessful);
                    await DoAuth(Email, NewPassword, rememberMe: DefaultSettings.RememberMe, isOnChangePassword: true, isFromLoginScreen: IsFromLoginScreen);
                }, canExecute: this.WhenAny(
                    x => x.IsEmailError,
                    x => x.IsOldPasswordError,
                    x => x.IsNewPasswordError,
                    x => x.IsNewPasswordConfirmError,
                    x => x.IsOldPasswordSet,
                    x => x.IsNewPasswordSet,
                    x => x.IsNewPasswordConfirmSet,
                    x => x._didGetPassPolicy,
                    (emailError, oldPasswordError, newPasswordError, newPasswordConfirmError, isOldPasswordSet,
                        isNewPasswordSet, isNewPasswordConfirmSet, didGetPassPolicy) =>
                        !emailError.Value &&
                        !oldPasswordError.Value &&
                        !newPasswordError.Value &&
                        !newPasswordConfirmError.Value &&
                        isOldPasswordSet.Value && isNewPasswordSet.Value && isNewPasswordConfirmSet.Value &&
                        didGetPassPolicy.Value));

            CancelUpdatePassword =
                ReactiveCommand.CreateFromTask(async () => await this.Services.Navigator.Pop(null, true));
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // Subscribe to network availability changes to fetch the password policy.
            this._subConnectivity = _network.WhenNetworkTypeChanged()
                .Subscribe(async networkType =>
                {
                    try
                    {
                        // Each network-type change retries the fetch; the guards make this a no-op
                        // once a policy is held or while a load is running.
                        await GetAndUpdatePasswordPolicyAsync(HasInternet());
                    }
                    catch (Exception ex)
                    {
                        actionOnErrorOccurred?.Invoke(new ErrorDetail("Password Policy", ex));
                    }
                });
            

            // Also tries once right away, because no network change may occur while the screen is
            // shown.
            GetAndUpdatePasswordPolicyAsync(HasInternet());
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // Relies on OnActivated having run first to set the subscription.
            _subConnectivity.Dispose();
        }

        private bool HasInternet()
            => _network.IsConnected();

        private async Task GetAndUpdatePasswordPolicyAsync(bool isInternetConnected)
        {
            // Skips when offline, when another load is running or when a policy is already held;
            // for example, two quick network events start one load, and the second call sees the
            // in-progress flag and returns.
            if (!isInternetConnected || PasswordPolicyUpdateInProgress || PasswordPolicy != null)
            {
                return;
            }

            this._didGetPassPolicy = false;
            PasswordPolicyUpdateInProgress = true;
            PasswordPolicyModel policy;
            try
            {
                policy = await this.Services.AuthRepository.GetPolicyByRegionAsync("");
            }
            finally
            {
                // The in-progress flag is cleared whether the call returns or throws, so later
                // fetches can retry.
                PasswordPolicyUpdateInProgress = false;
            }
            // A null result leaves _didGetPassPolicy false, so UpdatePassword stays disabled until
            // a later network change retries.
            if (policy == null)
            {
                return;
            }
            
            PasswordPolicy = policy;
            // Copies the composition maximum length into a reactive property for binding.
            MaxPasswordCharLimit = policy.CompositionPolicy.MaxLength;
            this._didGetPassPolicy = true;
        }

        public void Init(ChangePasswordViewModelNavArgs args)
        {
            this.Services.AuthManager.LastScreenType = FcAuthScreenType.ChangePassword;
            // Only non-blank arguments overwrite fields, and each assignment triggers the
            // validators set up in the constructor.
            if (!args.Email.IsEmpty())
                Email = args.Email;
            if (!args.OldPassword.IsEmpty())
                OldPassword = args.OldPassword;
            IsFromLoginScreen = args.IsFromLoginScreen;
            // True when the argument is null, empty or whitespace only.
            IsCurrentPasswordEmpty = args.OldPassword.IsEmpty();
        }

        /// <summary>
        /// Pops the navigator with the same arguments as CancelUpdatePassword.
        /// </summary>
        public async Task OnBackPressedAsync()
=> await this.Services.Navigator.Pop(null, true);
    }
}

/*
 * Backs a password-reset screen: it validates the email address as it changes, shows the
 * validation message, and sends a reset request through the auth repository behind a loading
 * dialog. The reset command is enabled only while the current email passes the same validator.
 * Failures become alerts: a not-found API response, a failed HTTP request, or a general failure.
 * Only the general failures are also passed to the auth manager's error callback. Init records the
 * screen type and may prefill the email.
 */
using System;
using System.Net;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using ZENLANIX;
using Plugin.DeviceInfo;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using ZENLANIX.Auth.ViewModels.Infrastructure;
using Refit;

namespace ZENLANIX.Auth.ViewModels
{
    public class ForgotPasswordViewModel : CoreViewModel
    {
        /// <summary>
        /// The auth manager's error callback, captured once at construction; it may be null, so
        /// every call uses a null-conditional invoke.
        /// </summary>
        readonly Action<ErrorDetail> actionOnErrorOccurred;
        
        public ForgotPasswordViewModel(IAuthServices services, INetwork network) : base(services, network)
        {
            actionOnErrorOccurred = services.AuthManager.ActionOnErrorOccurred;
            
            this.ApplyMaxLengthConstraint(x => x.Email, 50);
            
            // Skip(1) drops the value emitted on subscription, so no error shows before the
            // address first changes.
            this.WhenAnyValue(x => x.Email)
                .Skip(1)
                .Select(services.Validation.Email)
                .Subscribe(x =>
                {
                    // A passing result stores an empty string, which makes IsEmailError false on
                    // the next line.
                    EmailError = x.Success ? string.Empty : x.ErrorMessage;
                    IsEmailError = !string.IsNullOrWhiteSpace(EmailError);
                });

            ResetPassword = ReactiveCommand.CreateFromTask(
                async c =>
                {
                    try
                    {
                        // The loading dialog has no cancel text and is disposed as soon as the
                        // request finishes or throws, so it is gone before any alert appears.
                        using (services.Dialogs.Loading(Strings.ResettingPassword, cancelText: null))
                        {
                            await services.AuthRepository.ResetPassword(Email);
                        }

                        // Dismissing the success alert pops this screen off the navigator.
                        services.Dialogs.Alert(
                            new AlertConfig
                            {
                                Message = Strings.ResetPasswordSucces,
                                OnAction = async () => await services.Navigator.Pop()
                            });
                    }
                    catch (Exception ex)
                    {
                        // Only the inner exception is checked for ApiException; an ApiException
                        // thrown directly falls through to the later branches.
                        if (ex.InnerException is ApiException httpException)
                        {
                            // A 404 is treated as "no account for this address" and is not
                            // reported to the error callback.
                            if (httpException.StatusCode == HttpStatusCode.NotFound)
                            {
                                Services.Dialogs.Alert(Strings.NoEamilFound);
                            }
                            else
                            {
                                services.Dialogs.Alert(Strings.PasswordResetFailed);
                                actionOnErrorOccurred?.Invoke(new ErrorDetail("Reset Password", ex));
                            }
                        }
                        else if (ex.GetType().Name == "HttpRequestException")
                        {
                            // Matched by type name on the outer exception; shown as a connectivity
                            // alert and not reported.
                            Services.Dialogs.Alert(Strings.NoInternetConnection);
                        }
                        else
                        {
                            services.Dialogs.Alert(Strings.PasswordResetFailed);
                            actionOnErrorOccurred?.Invoke(new ErrorDetail("Reset Password", ex));
                        }
                    }
                },
                this.WhenAnyValue(x => x.Email)
                    .Select(email => services.Validation.Email(email).Success));

            CancelResetPassword = ReactiveCommand.CreateFromTask(async c =>
            {
                await Services.Navigator.Pop();
            });
        }

        public async void Init(ForgotPasswordViewModelNavArgs args)
        {
            Services.AuthManager.LastScreenType = FcAuthScreenType.ForgotPassword;

            if (!string.IsNullOrWhiteSpace(args.Email))
            {
                // The address is assigned after a 200 ms delay; the validator has already skipped
                // its initial value, so this assignment is validated and may show an error right
                // away.
                await Task.Delay(200);
                Email = args.Email;
            }
        }

        public ICommand ResetPassword { get; }
        
        public ICommand CancelResetPassword { get; }
        
        [Reactive]
        public string Email { get; set; }
        
        [Reactive]
        public string EmailError { get; private set; }
        
        [Reactive]
        public bool IsEmailError { get; private set; }
    }
}

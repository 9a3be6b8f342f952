/*
 * Drives a screen where the user enters a device id and either attaches it to their account or,
 * during sign-up, creates a new user bound to that device. Init picks the mode: a non-null
 * AccountUser sets IsOnSignUp and is kept for the create call. A WhenAnyValue subscription turns
 * each DeviceId change into IsAddEnabled. AddCommand validates the id with the provisioning
 * repository before taking the sign-up or add-to-account path under a loading dialog, while
 * CancelCommand leaves at once for a blank id and asks first otherwise. Each path that leaves the
 * screen invokes OnNavigatingAway directly, so it needs a subscriber before either command runs.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using ZENLANIX.Auth;
using SellaNia.Repositories;
using SellaNia.Services;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.ViewModels.Infrastructure;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;
using SellaNia.Utilities;

namespace SellaNia.ViewModels
{
    public class AddDeviceViewModel : CoreViewModel
    {
        /// <summary>
        /// Read by HeaderImageSource, which builds a new ImageSource from this file name on every
        /// get.
        /// </summary>
        private const string HeaderFileName = "ic_onboarding_scan";

        private readonly ICoreServices _services;
        private readonly IAuthManager _authManager;
        private readonly AppDialogServices _appDialogServices;

        public EventHandler OnNavigatingAway;

        /// <summary>
        /// Set only by Init, so it is null in add-to-account mode and is sent to CreateExpressUser
        /// only when IsOnSignUp is true.
        /// </summary>
        private AccountUser newUser { get; set; }

        public ICommand CancelCommand { get; set; }

        public ICommand AddCommand { get; set; }

        [Reactive]
        public bool IsOnSignUp { get; set; }

        [Reactive]
        public bool IsAddEnabled { get; set; }

        [Reactive]
        public string DeviceId { get; set; }

        public ImageSource HeaderImageSource => ImageSource.FromFile(HeaderFileName);

        public AddDeviceViewModel(ICoreServices services, IAuthManager authManager, AppDialogServices appDialogServices,
            IProvisioningWebRepoImpl provWebRepo)
            : base(services)
        {
            _services = services;
            _authManager = authManager;
            _appDialogServices = appDialogServices;

            // For example, "  " sets IsAddEnabled to false and "A1" sets it to true.
            this.WhenAnyValue(x => x.DeviceId)
                .Subscribe(x =>
                {
                    if (StringUtils.IsEmptyOrWhiteSpace(x))
                        IsAddEnabled = false;
                    else
                        IsAddEnabled = true;
                });

            // A blank id means there is nothing to discard, so the screen exits with no prompt;
            // ExitAddDeviceScreen dispatches its UI work to the main thread itself.
            CancelCommand = ReactiveCommand.Create(() =>
            {
                if (StringUtils.IsEmptyOrWhiteSpace(DeviceId))
                {
                    Task.Run(() => ExitAddDeviceScreen());
                }
                else
                {
                    ShowDiscardAddDeviceDialog();
                }
            });

            AddCommand = ReactiveCommand.Create(async () =>
            {
                // The same dialog is hidden at the end of the command, or earlier on paths that
                // show an alert or return.
                var dialog = UserDialogsHelper.ShowLoading(services.Dialogs, Strings.Creating, _appDialogServices);
                try
                {
                    // First we need to verify that the device id exists in the DB as a valid device
                    // and not assigned to any account yet
                    var validResult = await provWebRepo.IsDeviceValid(DeviceId);

                    // False leads to the InvalidDevice alert and nothing else.
                    if (validResult)
                    {
                        if (IsOnSignUp)
                        {
                            try
                            {
                                var result = await provWebRepo.CreateExpressUser(newUser, DeviceId);
                            
                                // Both outcomes go on to AccountCreatedViewModel; false only shows
                                // the ErrorAddingDeviceOnAccountCreation alert first.
                                if (result)
                                {
                                    DeviceId = string.Empty;
                                }
                                else
                                {
                                    dialog.Hide();
                                    await UserDialogsHelper.ShowAlertAsync(services.Dialogs,
                                        Strings.ErrorAddingDeviceOnAccountCreation, _appDialogServices);
                                }

                                OnNavigatingAway.Invoke(this, new EventArgs());
                                await services.ViewModelNavigator.Push<AccountCreatedViewModel>();
  
                            }
                            catch
                            {
                                // An exception from creating the user or navigating is handled
                                // here with ErrorCreatingAccount, so the outer ErrorAddingDevice
                                // alert does not show.
                                UserDialogsHelper.ShowAlert(services.Dialogs, Strings.ErrorCreatingAccount, _appDialogServices);
                            }
                        }
                        else
                        {
                            // Make sure the device is not in 'my devices list' already
                            // If the device is in list already then show error
                            // If not then add to 'my devices'
                            var devices = await provWebRepo.GetDevicesAsync();

                            // Plain string equality, so it is case-sensitive: "ab1" does not match
                            // "AB1".
                            if (devices.Any(x => x.DeviceId == DeviceId))
                            {
                                dialog.Hide();
                                _services.UIAlertService.ShowDeviceAlreadyExist();
                                // Returning skips the final Hide, so the dialog is closed just
                                // before.
                                return;
                            }
                            else
                            {
                                var result = await provWebRepo.AddDeviceAsync(DeviceId);
                                switch (result)
                                {
                                    case DeviceStatusEnum.Success:
                                        DeviceId = string.Empty;
                                        OnNavigatingAway.Invoke(this, new EventArgs());
                                        // Pop followed by Push leaves the tutorial on top of the
                                        // device list rather than this screen. IsOnSignUp is
                                        // always false on this branch.
                                        await services.ViewModelNavigator.Pop(); // goes back to account's device list
                                        await services.ViewModelNavigator.Push<TutorialViewModel>(IsOnSignUp);
                                        break;
                                    // In this case and in DeviceNotValid, DeviceId is kept and the
                                    // screen stays open. A status with no case falls through with
                                    // no alert.
                                    case DeviceStatusEnum.DeviceAlreadyExists:
                                        UserDialogsHelper.ShowAlert(services.Dialogs, Strings.DeviceAlreadyExists,
                                            _appDialogServices);
                                        break;
                                    case DeviceStatusEnum.DeviceNotValid:
                                        UserDialogsHelper.ShowAlert(services.Dialogs, Strings.ErrorAddingDevice,
                                            _appDialogServices);
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        UserDialogsHelper.ShowAlert(services.Dialogs, Strings.InvalidDevice, _appDialogServices);
                    }
                }
                catch
                {
                    UserDialogsHelper.ShowAlert(services.Dialogs, Strings.ErrorAddingDevice, _appDialogServices);
                }

                // Reached on every path except the early return for a device already in the list.
                dialog.Hide();
            });
        }

        /// <summary>
        /// A null argument selects add-to-account mode.
        /// </summary>
        public void Init(AccountUser args)
        {
            newUser = args;
            IsOnSignUp = args != null;
        }

        private void ShowDiscardAddDeviceDialog()
        {
            // The discard prompt is awaited on the main thread. Only a confirming answer leaves
            // the screen.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await _services.UIAlertService.ShowDiscardDialogAsync(Strings.AddDeviceDiscardMsg);

                if (result)
                {
                    ExitAddDeviceScreen();
                }
            });
        }

        private void ExitAddDeviceScreen()
        {
            // Raised on the calling thread, which can be a thread-pool thread when called from
            // CancelCommand, before the UI work is queued.
            OnNavigatingAway.Invoke(this, new EventArgs());
            Device.BeginInvokeOnMainThread(async () =>
            {
                DeviceId = string.Empty;
                // In sign-up mode the screen is left by going to the login screen with
                // LoginReason.Logout. Otherwise it pops back one page.
                if (IsOnSignUp)
                {
                    _authManager.NavigateToLoginScreen(LoginReason.Logout);
                }
                else
                {
                    await _services.ViewModelNavigator.Pop();
                }
            });
        }
    }
}

/*
 * Backs a settings menu screen. It offers commands that open the change-password, about, devices
 * and privacy-policy screens, and a sign-out command that asks for confirmation first. The
 * change-password, about and devices commands share a one-shot flag through CheckIfPresenting, so
 * only the first of them to run navigates. Each later change to the metric setting is sent to the
 * server as a user setting. EnableGestures and DisableGestures switch navigator gestures on and
 * off, and EnableGestures also reports a password change once after the change-password screen was
 * opened.
 */
using Autofac;
using ZENLANIX.Auth.Settings;
using SellaNia.Identity;
using SellaNia.Services;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.ViewModels.Infrastructure;
using ZentaTro.SellaNia.API.Contracts;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using System.Collections.Generic;
using System.Reactive.Linq;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    public class SettingsViewModel : CoreViewModel, IMenuItemViewModel
    {
        private readonly ICoreServices _services;
        private readonly AppDialogServices _appDialogServices;
        private readonly IUser _user;
        public bool isAlreadyPresented { get; set; }


        /// <summary>
        /// Set when the change-password screen is opened. EnableGestures reads it and clears it, so
        /// the password-change notification fires only once per visit.
        /// </summary>
        private bool _navToChangePassword { get; set; }


        public ICommand ChangePasswordCommand { get; set; }
        
        public ICommand NavigateToAbout { get; set; }
        public ICommand NavigateToPrivacyPolicy { get; set; }
        public ICommand NavigateToDevices { get; set; }

        public ICommand SignOutMenuCommand { get; set; }

        [Reactive] public bool IsDevicesVisible { get; set; }
        public ImageSource PrivacyPolicyImageSource => ImageSource.FromFile(Theme.PrivacyPolicyFileName);
        [Reactive] public bool IsPrivacyPolicyOn { get; set; }

        /// <summary>
        /// Reads and writes go straight to UserSettings. A write is picked up by the subscription
        /// in SetupObservables.
        /// </summary>
        public bool IsMetric
        {
            get => UserSettings.IsMetric;
            set => UserSettings.IsMetric = value;
        }

        /// <summary>
        /// Key sent with the metric setting. It is parsed into a Guid each time the setting
        /// changes.
        /// </summary>
        readonly string IS_DEFAULT_DISTANCE_METRIC = "54695200-8959-4939-9233-51b19de5d8c0";
        public SettingsViewModel(ICoreServices services, AppDialogServices appDialogServices) : base(services)
        {
            _user = services.User;
            _services = services;
            _appDialogServices = appDialogServices;
            // Devices visibility is read once here and is not refreshed later by this class.
            IsDevicesVisible = _services.AppSettings.IsFcExpress;
            
            SetupCommands();
            SetupObservables();
        }

        public void EnableGestures()
        {
            // The flag is cleared after notifying so that a later call to enable gestures does not
            // repeat the notification.
            if (_navToChangePassword)
            {
                _services.CommonStateService.OnDidUserChangedPassword(Strings.Settings);
                _navToChangePassword = false;
            }
            _services.ViewModelNavigator.EnableGestures(true);
        }

        public void DisableGestures()
        {
            _services.ViewModelNavigator.EnableGestures(false);
        }
        
        void SetupCommands()
        {
            ChangePasswordCommand = ReactiveCommand.Create(() =>
            {
                // Once any guarded command has run, isAlreadyPresented stays true unless something
                // else resets it, so later taps return here.
                if (CheckIfPresenting())
                    return;
                Services.AuthManager.NavigateToChangePasswordScreen(UserSettings.Email);
                _navToChangePassword = true;
            });
            
            NavigateToAbout = ReactiveCommand.Create(() =>
            {
                if (CheckIfPresenting())
                    return;
                _services.ViewModelNavigator.Push<AboutViewModel>();
            });

            NavigateToDevices = ReactiveCommand.Create(() =>
            {
                if (CheckIfPresenting())
                    return;
                _services.ViewModelNavigator.Push<DevicesListViewModel>();
            });

           
            // This command skips CheckIfPresenting, so it neither checks nor sets the shared flag.
            NavigateToPrivacyPolicy = ReactiveCommand.Create(() =>
            {
                _services.ViewModelNavigator.Push<PrivacyPolicyViewModel>();
            });

            SignOutMenuCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                bool confirm = await Services.Dialogs.ShowConfirmAsync(Strings.LogoutConfirmation, null, Strings.Yes, Strings.No, _appDialogServices);

                // Sign-out happens only when the user confirms; declining leaves the session
                // unchanged.
                if (!confirm)
                {
                    return;
                }

                await _user.SignOut(SignOutReason.UserInitiated);
            });
        }

        void SetupObservables()
        {
            // Skip(1) drops the current value that WhenAnyValue emits on subscription, so only
            // real changes are sent. For example, switching from true to false sends one DTO whose
            // Value is "False".
            _services.UserSettings.WhenAnyValue(x => x.IsMetric).Skip(1).Subscribe(async val =>
            {
                List<UserSettingDto> appSettingDtos = new List<UserSettingDto>();

                appSettingDtos.Add(new UserSettingDto
                {
                    UserId = UserSettings.AppModel.ApplicationUserId,
                    Key = new Guid(IS_DEFAULT_DISTANCE_METRIC),
                    Value = val.ToString()
                });

                await UserWebRepository.SetMapSettingsAsync(appSettingDtos);
            });
        }

        /// <summary>
        /// The first caller sees false and proceeds, and it sets the flag on the way. For example,
        /// the first tap returns false and navigates, and a second tap returns true and is ignored.
        /// </summary>
        bool CheckIfPresenting()
        {
            if (isAlreadyPresented)
            {
                return true;
            }
            isAlreadyPresented = true;
            
            return false;
        }
    }
}

/*
 * Backs the About screen with version, about text and client-id strings, built once in the
 * constructor, and a command that opens the terms screen.
 */
using System;
using SellaNia.Services;
using SellaNia.Settings;
using SellaNia.ViewModels.Infrastructure;
using ZENLANIX.Auth;
using Plugin.DeviceInfo;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System.Windows.Input;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    public class AboutViewModel : CoreViewModel
    {
        /// <summary>
        /// Set on the first command run and never cleared within this class, so the terms screen
        /// opens at most once per instance.
        /// </summary>
        public bool isAlreadyPresented = false;

        public string VersionName { get; private set; }

        [Reactive]
        public string AboutText { get; private set; }

        [Reactive]
        public string ClientIdText { get; private set; }

        public ICommand TermsAndPrivacyCommand { get; set; }

        public AboutViewModel(
            ICoreServices services,
            IUserSettings userSettings,
            IAuthManager authManager,
            IApp app) : base(services)
        {
            // Android shows app.Version, while other platforms show app.ShortVersion.
            VersionName = Device.RuntimePlatform == "Android" ? app.Version : app.ShortVersion;
            // Passes the version and the current year into the localized format string.
            AboutText = string.Format(Strings.AboutParagraph, VersionName, DateTime.Now.Year);
            ClientIdText = string.Format(Strings.AboutClientId, userSettings.AppModel.ClientId);

            TermsAndPrivacyCommand = ReactiveCommand.Create(() =>
            {
                if (CheckIfPresenting())
                    return;
              
                authManager.NavigateToTermsScreen();
            });
        }

        /// <summary>
        /// The first call marks the screen as presented and returns false so navigation proceeds,
        /// and every later call returns true.
        /// </summary>
        private bool CheckIfPresenting()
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

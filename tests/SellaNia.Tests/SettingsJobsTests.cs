/*
 * Drives the Settings screen reached through the side menu, with OpenSettings as the shared entry
 * point: it waits for the map, runs the menu's Settings item and returns the settings view model.
 * Tests check what the settings change beyond the page: units read by the speed converters and
 * stored on the server, a password change followed by a new sign-in, the About and Terms pages, a
 * domain's own privacy page, and sign-out clearing stored session data. Values changed on the
 * shared server are put back in finally blocks, and dialog answers are queued before the action
 * that shows the dialog.
 */
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using SellaNia.Models;
using SellaNia.Repositories;
using SellaNia.Settings;
using SellaNia.UI.Pages;
using SellaNia.ViewModels;
using Xamarin.Forms;
using Xunit;
using ZENLANIX.Auth.ViewModels;
using ZENLANIX.Auth.XamarinForms.Pages;

namespace SellaNia.Tests
{
    /// <summary>The menu's Settings screen of the started program and what it opens, with Omar of Northwind signed in.</summary>
    [Collection(TestDataDir.Collection)]
    public class SettingsJobsTests
    {
        /// <summary>Opens the settings from the menu, as a tap on its item does.</summary>
        static async Task<SettingsViewModel> OpenSettings()
        {
            await TheApp.Current<TrackingMapPage>();
            // The menu's view model is the master page's binding context, and its Settings item is
            // matched by localized text.
            var menu = (MenuViewModel)((MasterDetailPage)Application.Current.MainPage).Master.BindingContext;
            menu.MenuItemList.Single(i => i.Text == menu.Strings.Settings).Command.Execute(null);
            return (SettingsViewModel)(await TheApp.Current<SettingsPage>()).BindingContext;
        }

        [Fact]
        public Task UnitsChosenInTheSettingsAreSavedForTheUserAndSpeedsFollowThem() => TheApp.Run(signIn: true, async () =>
        {
            var settings = await OpenSettings();
            var user = TheApp.Container.Resolve<IUserSettings>();
            // Both converters read the units from the same IUserSettings at Convert time, so they
            // follow IsMetric without being rebuilt.
            var speed = new AssetSpeedValueConverter(settings.Strings, user);
            var unit = new AssetSpeedUnitConverter(settings.Strings, user);
            try
            {
                settings.IsMetric = false;
                // The speed labels of the replay pages, as they build their converters: 100 km/h.
                Assert.Equal(("62", settings.Strings.MilePerHour), (speed.Convert(100, typeof(string), null, CultureInfo.InvariantCulture), unit.Convert(null, typeof(string), null, CultureInfo.InvariantCulture)));
                // The next start reads it back from the server.
                await MainThread.Until(async () => !(await TheApp.Container.Resolve<IUserWebRepo>().GetMapSettingsAsync(user.AppModel.ApplicationUserId)).IsDefaultDistanceMetric, "the units saved");
            }
            finally
            {
                // Metric is restored for the user on the shared server even if the wait fails.
                settings.IsMetric = true;
            }
            // Back on metric, 100 converts unchanged with the km/h label.
            Assert.Equal(("100", settings.Strings.KilometerPerHour), (speed.Convert(100, typeof(string), null, CultureInfo.InvariantCulture), unit.Convert(null, typeof(string), null, CultureInfo.InvariantCulture)));
        });

        [Fact]
        public Task APasswordChangedFromTheSettingsTakesTheCurrentOneAndLeavesTheUserThere() => TheApp.Run(signIn: false, async () =>
        {
            // Dana works for two clients and picks one as she signs in.
            TheApp.Dialogs.AnswerNextActionSheet("10021");
            await TheApp.SignIn("dana@northwind.test", "Fleet2024!");
            await TheApp.AcceptTerms();
            (await OpenSettings()).ChangePasswordCommand.Execute(null);
            var form = (ChangePasswordViewModel)(await TheApp.Current<ChangePasswordPage>()).BindingContext;
            await MainThread.Until(() => form.PasswordPolicy != null, "the password policy");

            (form.OldPassword, form.NewPassword, form.NewPasswordConfirm) = ("Wrong2024!", "Autumn2025x", "Autumn2025x");
            await MainThread.Until(() => form.UpdatePassword.CanExecute(null), "the form to be complete");
            form.UpdatePassword.Execute(null);
            // The refusal must be shown on the current-password field.
            await MainThread.Until(() => form.OldPasswordError == form.Strings.InvalidPassword, "the wrong current password to be refused");

            // Signed in again with the new password, for the same client, back on the settings.
            TheApp.Dialogs.AnswerNextActionSheet("10021");
            form.OldPassword = "Fleet2024!";
            await MainThread.Until(() => form.UpdatePassword.CanExecute(null), "the form to be complete");
            form.UpdatePassword.Execute(null);
            await TheApp.Current<SettingsPage>();
            // The new session must keep the same email and client.
            Assert.Equal(("dana@northwind.test", "10021"), (TheApp.Container.Resolve<IUserSettings>().Email, TheApp.Container.Resolve<IUserSettings>().AppModel.ClientId));
            // The secret store must accept the new password for this account.
            Assert.True(RENTELIO.Secrets.SecretService.SecretManager.ValidateSecret("dana@northwind.test", "Autumn2025x"));
        });

        [Fact]
        public Task AboutShowsTheVersionAndClientAndOpensTheTermsToRead() => TheApp.Run(signIn: true, async () =>
        {
            (await OpenSettings()).NavigateToAbout.Execute(null);
            var about = (AboutViewModel)(await TheApp.Current<AboutPage>()).BindingContext;
            // The About text must show the client id and the version name.
            Assert.Contains("10021", about.ClientIdText);
            Assert.Contains(about.VersionName, about.AboutText);

            about.TermsAndPrivacyCommand.Execute(null);
            // To read only: neither Decline nor Accept shows.
            var terms = await TheApp.Current<TermsPage>();
            // Opened from About, the terms are only for reading, so both buttons must be hidden.
            Assert.False(terms.FindByName<Button>("DeclineButton").IsVisible || terms.FindByName<Button>("AcceptButton").IsVisible);
        });

        [Fact]
        public Task ForADomainWithAPrivacyStatementOfItsOwnTheSettingsOpenIt() => TheApp.Run(signIn: false, async () =>
        {
            // Maya's client is of such a domain.
            await TheApp.SignIn("maya@bayview.test", "Bayview2024!");
            await TheApp.AcceptTerms();
            var settings = await OpenSettings();
            // The privacy link is turned on only after the domain is checked, so it is polled.
            await MainThread.Until(() => settings.IsPrivacyPolicyOn, "the privacy statement's link");
            settings.NavigateToPrivacyPolicy.Execute(null);

            // The statement is among the app's assets, where the web view reads it.
            TheApp.ShowsAnAsset((await TheApp.Current<PrivacyPolicyPage>()).FindByName<WebView>("PrivacyPolicyWebView"));
        });

        [Fact]
        public Task SigningOutAfterConfirmingEndsTheSessionAndShowsTheLogin() => TheApp.Run(signIn: true, async () =>
        {
            var settings = await OpenSettings();
            TheApp.Dialogs.AnswerNextConfirm(true);
            settings.SignOutMenuCommand.Execute(null);

            await TheApp.Current<LoginPage>();
            var user = TheApp.Container.Resolve<IUserSettings>();
            // Both the app model and the auth data are cleared by sign-out.
            Assert.Equal((null, null), (user.AppModel, user.AuthData));
            // What the next start of the app reads.
            Assert.Equal(string.Empty, new Acr.Settings.JsonFileSettings(System.IO.Path.Combine(TestDataDir.Ensure(), "Settings.json")).Bind<SellaNia.Settings.Impl.UserSettings>().Email);
        });
    }
}

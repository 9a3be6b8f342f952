/*
 * Drives the app's sign-in screens end to end through TheApp, starting each test without a
 * signed-in user. Each test waits for a page to come on screen, sets entry texts or fires buttons
 * and gesture commands as a user would, and then checks the next page, the alerts and the settings
 * resolved from TheApp.Container. An alert is matched by reading TheApp.Dialogs.Shown.Count before
 * the action and passing that count to NextAlert, so a dialog shown earlier is not taken for the
 * answer. Where a page changes after a delay, MainThread.Until waits for a condition before the
 * next step. Views walks the logical tree to find views that have no name.
 */
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using SellaNia.Settings;
using SellaNia.UI.Pages;
using Xamarin.Forms;
using Xunit;
using ZENLANIX.Auth.Api.Client.Contracts;
using ZENLANIX.Auth.Localization;
using ZENLANIX.Auth.Settings;
using ZENLANIX.Auth.ViewModels;
using ZENLANIX.Auth.XamarinForms.Pages;

namespace SellaNia.Tests
{
    /// <summary>
    /// The sign-in screens of the started program, tapped as a user taps them, against the server
    /// stand-in, whose seed has each user in one data center of the production environment.
    /// </summary>
    [Collection(TestDataDir.Collection)]
    public class AuthJobsTests
    {
        /// <summary>
        /// Resolved from the running app's container on each use, so assertions compare against the
        /// texts the app itself shows rather than fixed English strings.
        /// </summary>
        static IFCAuthStrings Strings => TheApp.Container.Resolve<IFCAuthStrings>();

        [Fact]
        public Task SignInShowsEachTermThenTheMapOfTheUsersClient() => TheApp.Run(signIn: false, async () =>
        {
            // Of the four data centers asked, only Australia knows Jack.
            await TheApp.SignIn("jack@harbour.test", "Harbour2024!");
            // A term is passed only by accepting it: of its buttons, Decline and Accept show.
            var terms = await TheApp.Current<TermsPage>();
            // Only visible buttons are compared, in logical-tree order, so a hidden button on the
            // page does not affect this check.
            Assert.Equal(new[] { Strings.Decline, Strings.Accept }, Views(terms).OfType<Button>().Where(b => b.IsVisible).Select(b => b.Text));
            await TheApp.AcceptTerms();

            await TheApp.Current<TrackingMapPage>();
            var user = TheApp.Container.Resolve<IUserSettings>();
            // The email and the client id together show that the stored model belongs to the
            // seeded user's client, not merely that some sign-in finished.
            Assert.Equal(("jack@harbour.test", "30041"), (user.Email, user.AppModel.ClientId));
            // The active data center has to be the one that recognised the user, so later requests
            // go to where the account lives.
            Assert.Equal("Australia", TheApp.Container.Resolve<IDefaultSettings>().ActiveDataCenter?.Key);
        });

        [Fact]
        public Task LoginIsEnabledOnceBothFieldsAreFilledAndAWrongPasswordOrALockedAccountIsToldSo() => TheApp.Run(signIn: false, async () =>
        {
            var login = await TheApp.Current<LoginPage>();
            var email = login.FindByName<Entry>("EmailEntry");
            var password = login.FindByName<Entry>("PasswordEntry");
            var button = login.FindByName<Button>("LoginButton");
            // The button stays disabled with only the email filled; it enables once the password
            // is non-empty too.
            Assert.False(button.IsEnabled);
            email.Text = "dana@northwind.test";
            Assert.False(button.IsEnabled);
            password.Text = "not her password";
            Assert.True(button.IsEnabled);

            // The count taken before the click lets NextAlert wait for a dialog raised by this
            // click only.
            var seen = TheApp.Dialogs.Shown.Count;
            button.SendClicked();
            Assert.Equal(Strings.UserEnteredIncorrectCredentialBody, (await TheApp.NextAlert(seen)).Message);

            // Once the attempt has ended (its password cleared), the next one.
            await MainThread.Until(() => string.IsNullOrEmpty(password.Text), "the attempt to end");
            (email.Text, password.Text) = ("locked@northwind.test", "Locked2024!");
            // The second attempt needs the button enabled again, so the test waits for that
            // instead of clicking at once.
            await MainThread.Until(() => button.IsEnabled, "the login button");
            seen = TheApp.Dialogs.Shown.Count;
            button.SendClicked();
            Assert.Equal(Strings.LoginErrorMsgLocked, (await TheApp.NextAlert(seen)).Message);
            // A locked account only raises the alert; the app stays on the login page.
            Assert.IsType<LoginPage>(TheApp.OnScreen);
        });

        [Fact]
        public Task DecliningATermGoesBackToLoginAndTermsOnceAcceptedAreNotAskedAgain() => TheApp.Run(signIn: false, async () =>
        {
            await TheApp.SignIn("lena@rheinwerk.test", "Koeln2024!");
            (await TheApp.Current<TermsPage>()).FindByName<Button>("DeclineButton").SendClicked();
            var login = await TheApp.Current<LoginPage>();
            // A single page on the navigation stack shows that declining left a fresh login page
            // as the root, not one pushed above the terms page.
            Assert.Single(login.Navigation.NavigationStack);

            // Because the term was declined and not accepted, signing in again brings the terms
            // page back, and accepting it leads to the map.
            await TheApp.SignIn("lena@rheinwerk.test", "Koeln2024!");
            await TheApp.AcceptTerms();
            await TheApp.Current<TrackingMapPage>();

            // Signed out, the next sign-in goes straight to the map.
            await TheApp.Container.Resolve<SellaNia.Identity.IUser>().SignOut(SellaNia.Identity.SignOutReason.UserInitiated);
            // The accepted term outlives the sign-out, so no terms page comes between this sign-in
            // and the map.
            await TheApp.SignIn("lena@rheinwerk.test", "Koeln2024!");
            await TheApp.Current<TrackingMapPage>();
        });

        [Fact]
        public async Task ARememberedAddressShowsMaskedAndItsClearButtonLetsANewOneBeTyped()
        {
            // An empty first run comes before Restart, which takes the settings written in stored
            // and then runs body against them.
            await TheApp.Run(signIn: false, async () => { });
            await TheApp.Restart(stored: () =>
            {
                // Binding DefaultSettings to the cross-platform settings store writes RememberMe
                // and LastEmail where the login page reads them at the next start.
                var stored = Acr.Settings.CrossSettings.Current.Bind<ZENLANIX.Auth.Settings.Impl.DefaultSettings>();
                (stored.RememberMe, stored.LastEmail) = (true, "dana@northwind.test");
            }, body: async () =>
            {
                var login = await TheApp.Current<LoginPage>();
                var email = login.FindByName<Entry>("EmailEntry");
                // With RememberMe set, the remembered address shows its local part masked and its
                // domain in full.
                Assert.Equal("****@northwind.test", email.Text);
                // The clear button has no name, so it is found as the one whose command is the
                // view model's EmailClear.
                Views(login).OfType<Button>().Single(b => b.Command == ((LoginViewModel)login.BindingContext).EmailClear).SendClicked();
                Assert.Equal(string.Empty, email.Text);

                // After the clear, typed text is not masked again: one character stays as typed,
                // and the full address reaches the view model's Email.
                email.Text = "o";
                Assert.Equal("o", email.Text);
                email.Text = "omar@northwind.test";
                Assert.Equal("omar@northwind.test", ((LoginViewModel)login.BindingContext).Email);
            });
        }

        [Fact]
        public Task ForgotPasswordChecksTheEmailAndSendsTheResetMail() => TheApp.Run(signIn: false, async () =>
        {
            var login = await TheApp.Current<LoginPage>();
            // The domain has no dot, so the forgot-password page starts with an address in an
            // invalid format.
            login.FindByName<Entry>("EmailEntry").Text = "dana@northwind";
            login.FindByName<Button>("ForgotPasswordButton").SendClicked();

            // The login screen's email arrives a moment after the screen opens.
            var forgot = await TheApp.Current<ForgotPasswordPage>();
            var email = forgot.FindByName<Entry>("EmailEntry");
            var error = forgot.FindByName<Label>("EmailErrorLabel");
            var reset = forgot.FindByName<Button>("ResetPasswordButton");
            // The expected text is the one typed on the login page, carried over to the new page.
            await MainThread.Until(() => email.Text == "dana@northwind");
            // An inherited invalid address shows the format error at once and keeps the reset
            // button disabled.
            Assert.True(error.IsVisible);
            Assert.Equal(Strings.EmailFormatInvalid, error.Text);
            Assert.False(reset.IsEnabled);
            // A domain's last label may be longer than four letters.
            email.Text = "nobody@northwind.company";
            // The error hides as soon as the text becomes valid; no button press is needed.
            Assert.False(error.IsVisible);

            email.Text = "nobody@northwind.test";
            Assert.False(error.IsVisible);
            Assert.True(reset.IsEnabled);
            var seen = TheApp.Dialogs.Shown.Count;
            reset.SendClicked();
            // An address in a valid format that the server does not know gets the no-email alert,
            // not an error label.
            Assert.Equal(Strings.NoEamilFound, (await TheApp.NextAlert(seen)).Message);

            email.Text = "dana@northwind.test";
            await MainThread.Until(() => reset.IsEnabled, "the reset button, once the first request has ended");
            seen = TheApp.Dialogs.Shown.Count;
            reset.SendClicked();
            Assert.Equal(Strings.ResetPasswordSucces, (await TheApp.NextAlert(seen)).Message);
            // A successful reset shows its alert and then goes back to the login page.
            await TheApp.Current<LoginPage>();
        });

        [Fact]
        public Task ANewHireChangesThePasswordAtTheFirstSignInAndIsSignedInWithTheNewOne() => TheApp.Run(signIn: false, async () =>
        {
            await TheApp.SignIn("newhire@northwind.test", "Welcome2024!");
            // A seeded user who must change the password is sent to ChangePasswordPage, ahead of
            // the terms and the map.
            var page = await TheApp.Current<ChangePasswordPage>();
            var form = (ChangePasswordViewModel)page.BindingContext;
            // The page fetched the password policy as it appeared.
            await MainThread.Until(() => form.PasswordPolicy != null, "the password policy");
            // Both fields get the same value so the confirmation matches; the test then waits
            // until the update command can run before executing it.
            form.NewPassword = form.NewPasswordConfirm = "Summer2025x";
            await MainThread.Until(() => form.UpdatePassword.CanExecute(null), "the new password to be taken");

            form.UpdatePassword.Execute(null);
            // Running the update signs the user in with the new password and opens the map without
            // another login screen.
            await TheApp.Current<TrackingMapPage>();
            Assert.Equal("newhire@northwind.test", TheApp.Container.Resolve<IUserSettings>().Email);
            // The new password is kept for the silent sign-in of later starts.
            Assert.True(RENTELIO.Secrets.SecretService.SecretManager.ValidateSecret("newhire@northwind.test", "Summer2025x"));
        });

        [Fact]
        public Task SupportFindsAClientAndSignsInAsOneOfItsUsers() => TheApp.Run(signIn: false, async () =>
        {
            await TheApp.SignIn("support@vendor.example", "Support2024!");
            // A support account is sent to SupportLoginPage to pick a client before any map is
            // shown.
            var support = await TheApp.Current<SupportLoginPage>();
            support.FindByName<Entry>("ClientIdEntry").Text = "10021";
            support.FindByName<Button>("FindClientButton").SendClicked();
            var rows = support.FindByName<StackLayout>("UserRows");
            // The client's users appear after the search has finished, so the rows are waited for.
            await MainThread.Until(() => rows.Children.Count > 0, "the client's users");

            var omar = rows.Children.Single(x => ((ClientUser)x.BindingContext).Email == "omar@northwind.test");
            ((Grid)omar).Children.OfType<Button>().Single().SendClicked();
            await TheApp.Current<TrackingMapPage>();
            var user = TheApp.Container.Resolve<IUserSettings>();
            // The app model carries the chosen user and client, and IsImpersonatedUser marks the
            // session as one a support user opened.
            Assert.Equal(("omar@northwind.test", "10021", true), (user.AppModel.Email, user.AppModel.ClientId, user.IsImpersonatedUser));
        });

        [Fact]
        public Task TenTapsOnTheLogoSwitchTheEnvironmentWhoseUsersThenSignIn() => TheApp.Run(signIn: false, async () =>
        {
            var login = await TheApp.Current<LoginPage>();
            // The logo is the only view with a tap gesture; its command is run directly, so the
            // taps need no rendered screen.
            var logo = Views(login).Single(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            var tap = logo.GestureRecognizers.OfType<TapGestureRecognizer>().Single().Command;
            // The answer to the environment picker is queued before the taps, so it is ready when
            // the taps open the picker.
            TheApp.Dialogs.AnswerNextActionSheet("Staging");
            for (var i = 0; i < 10; i++)
                tap.Execute(null);
            // The environment has changed straight after the taps, before any sign-in.
            Assert.Equal("Staging", TheApp.Container.Resolve<IDefaultSettings>().EnvironmentDescription);

            await TheApp.SignIn("tester@staging.test", "Staging2024!");
            await TheApp.AcceptTerms();
            await TheApp.Current<TrackingMapPage>();
            // In the switched environment, both the active data center and the client id come from
            // that environment's seed.
            Assert.Equal(("Staging", "90001"), (TheApp.Container.Resolve<IDefaultSettings>().ActiveDataCenter?.Key, TheApp.Container.Resolve<IUserSettings>().AppModel.ClientId));
        });

        /// <summary>
        /// Recurses depth-first through LogicalChildren, yielding each View before its descendants;
        /// elements that are not Views yield nothing themselves, but their children are still
        /// searched.
        /// </summary>
        static System.Collections.Generic.IEnumerable<View> Views(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => (child is View view ? new[] { view } : new View[0]).Concat(Views(child)));
    }
}

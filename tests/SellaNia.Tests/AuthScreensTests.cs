using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.App;
using Android.OS;
using Autofac;
using SellaNia.UI.Themes;
using SellaNia.UI.Themes.ThemeColors;
using SellaNia.Utils.Constants;
using Xamarin.Forms;
using Xunit;
using ZENLANIX.Auth;
using ZENLANIX.Auth.Api.Client.Contracts;
using ZENLANIX.Auth.Localization;
using ZENLANIX.Auth.Settings;
using ZENLANIX.Auth.ViewModels;
using ZENLANIX.Auth.XamarinForms;
using ZENLANIX.Auth.XamarinForms.Pages;

namespace SellaNia.Tests
{
    /// <summary>
    /// The sign-in screens as a user taps them: their pages, the Forms navigator and the view
    /// models, in a container built as AuthModule and AuthFormsNavigationModule build it, on the
    /// headless Forms platform's main thread, signing in against the server stand-in
    /// ($SELLANIA_SERVER, its production data centers).
    /// </summary>
    [Collection(TestDataDir.Collection)]
    public class AuthScreensTests
    {
        [Fact]
        public Task LoginIsEnabledOnceBothFieldsAreFilledAndALockedAccountIsToldSo() => MainThread.Run(async () =>
        {
            var screens = new Screens();
            var login = screens.Current<LoginPage>();
            var button = login.FindByName<Button>("LoginButton");
            Assert.False(button.IsEnabled);
            login.FindByName<Entry>("EmailEntry").Text = "locked@northwind.test";
            Assert.False(button.IsEnabled);
            login.FindByName<Entry>("PasswordEntry").Text = "Locked2024!";
            Assert.True(button.IsEnabled);

            button.SendClicked();
            Assert.Equal(screens.Strings.LoginErrorMsgLocked, (await screens.NextAlert()).Message);
            Assert.IsType<LoginPage>(screens.CurrentPage);
        });

        [Fact]
        public Task ForgotPasswordChecksTheEmailBeforeAskingTheServer() => MainThread.Run(async () =>
        {
            var screens = new Screens();
            var login = screens.Current<LoginPage>();
            login.FindByName<Entry>("EmailEntry").Text = "dana@northwind";
            login.FindByName<Button>("ForgotPasswordButton").SendClicked();

            // The login screen's email arrives a moment after the screen opens.
            var forgot = screens.Current<ForgotPasswordPage>();
            var email = forgot.FindByName<Entry>("EmailEntry");
            var error = forgot.FindByName<Label>("EmailErrorLabel");
            var reset = forgot.FindByName<Button>("ResetPasswordButton");
            await Until(() => email.Text == "dana@northwind");
            Assert.True(error.IsVisible);
            Assert.Equal(screens.Strings.EmailFormatInvalid, error.Text);
            Assert.False(reset.IsEnabled);

            email.Text = "nobody@northwind.test";
            Assert.False(error.IsVisible);
            Assert.True(reset.IsEnabled);
            reset.SendClicked();
            Assert.Equal(screens.Strings.NoEamilFound, (await screens.NextAlert()).Message);
        });

        [Fact]
        public Task DecliningTheTermsGoesBackToLoginAndAcceptingEachOneSignsIn() => MainThread.Run(async () =>
        {
            var screens = new Screens();
            var signedIn = new List<UserData>();
            screens.Manager.WhenUserSignedIn().Subscribe(signedIn.Add);

            await screens.SignIn("jack@harbour.test", "Harbour2024!");
            screens.Current<TermsPage>().FindByName<Button>("DeclineButton").SendClicked();
            var login = screens.Current<LoginPage>();
            Assert.Single(login.Navigation.NavigationStack);

            await screens.SignIn("jack@harbour.test", "Harbour2024!");
            foreach (var index in new[] { 0, 1 })
            {
                var terms = screens.Current<TermsPage>();
                Assert.Equal(index, ((TermsViewModel)terms.BindingContext).TermsIndex);
                terms.FindByName<Button>("AcceptButton").SendClicked();
                await Until(() => screens.CurrentPage != terms || signedIn.Count > 0);
            }
            Assert.Equal("jack@harbour.test", Assert.Single(signedIn).AuthData.Email);
        });

        [Fact]
        public Task SupportFindsAClientAndSignsInAsOneOfItsUsers() => MainThread.Run(async () =>
        {
            var screens = new Screens();
            var impersonated = new List<UserData>();
            screens.Manager.OnImpersonationStarted().Subscribe(impersonated.Add);

            await screens.SignIn("support@vendor.example", "Support2024!");
            var support = screens.Current<SupportLoginPage>();
            support.FindByName<Entry>("ClientIdEntry").Text = "10021";
            support.FindByName<Button>("FindClientButton").SendClicked();
            var rows = support.FindByName<StackLayout>("UserRows");
            await Until(() => rows.Children.Count > 0);

            var omar = rows.Children.Single(x => ((ClientUser)x.BindingContext).Email == "omar@northwind.test");
            ((Grid)omar).Children.OfType<Button>().Single().SendClicked();
            await Until(() => impersonated.Count == 1);
            Assert.Equal("omar@northwind.test", impersonated[0].AuthData.Email);
            Assert.Equal("10021", impersonated[0].AppModel.ClientId);
        });

        static async Task Until(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "Timed out waiting for the screens.");
                await Task.Delay(20);
            }
        }

        /// <summary>
        /// The app's container for the sign-in side, at the login screen of a first start. What
        /// other modules register is given here: the dialogs (008), the environment (008), the
        /// app state (002) and the theme (020's SellaNiaAuthTheme over this brand's colours, as
        /// PlatformModule registers them).
        /// </summary>
        sealed class Screens
        {
            readonly RecordedUserDialogs _dialogs = new RecordedUserDialogs();
            int _seen;

            public Screens()
            {
                TestDataDir.Ensure();
                var server = Environment.GetEnvironmentVariable("SELLANIA_SERVER")
                             ?? throw new InvalidOperationException("Start stubs/server and set SELLANIA_SERVER (see the README).");
                var builder = new ContainerBuilder();
                builder.RegisterModule<AuthModule>();
                builder.RegisterModule<AuthFormsNavigationModule>();
                builder.RegisterInstance(_dialogs).As<IUserDialogs>();
                builder.RegisterInstance(new SignInTests.TestEnvironment(server)).As<IAppEnvironment>();
                builder.RegisterInstance(new SignInTests.ForegroundApp()).As<IAppStateService>();
                builder.RegisterType<SellaNiaConstTheme>().AsImplementedInterfaces().SingleInstance();
                builder.RegisterType<SellaNiaAuthTheme>().AsImplementedInterfaces().SingleInstance();
                var container = builder.Build();

                var settings = container.Resolve<IDefaultSettings>();
                settings.EnvironmentDescription = SignInTests.TestEnvironment.Name;
                settings.RememberMe = false;
                settings.LastEmail = string.Empty;
                Strings = container.Resolve<IFCAuthStrings>();
                Manager = container.Resolve<IAuthManager>();
                Manager.Features = FeatureFlags.ChangePassword | FeatureFlags.RememberMe;
                Manager.ApplicationId = AppConstants.SellaNiaAppId;
                Manager.TermsTextList = () => new List<TermsOfServiceModel>
                {
                    new TermsOfServiceModel("EULA", EULATypes.Default),
                    new TermsOfServiceModel("<p>Maps</p>", EULATypes.GoogleMaps, true)
                };

                new Xamarin.Forms.Application();
                Manager.NavigateToLoginScreen(LoginReason.SignInNeeded);
            }

            public IFCAuthStrings Strings { get; }

            public IAuthManager Manager { get; }

            public Page CurrentPage => ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage;

            public T Current<T>() where T : Page => Assert.IsType<T>(CurrentPage);

            /// <summary>Signs in from the login screen and waits until it has been left.</summary>
            public async Task SignIn(string email, string password)
            {
                var login = Current<LoginPage>();
                login.FindByName<Entry>("EmailEntry").Text = email;
                login.FindByName<Entry>("PasswordEntry").Text = password;
                login.FindByName<Button>("LoginButton").SendClicked();
                await Until(() => CurrentPage != login);
            }

            /// <summary>Waits for the next alert after the ones already seen.</summary>
            public async Task<ShownDialog> NextAlert()
            {
                ShownDialog alert = null;
                await Until(() =>
                {
                    alert = _dialogs.Shown.Skip(_seen).FirstOrDefault(x => x.Kind == "Alert");
                    return alert != null;
                });
                _seen = _dialogs.Shown.ToList().IndexOf(alert) + 1;
                return alert;
            }
        }
    }

    /// <summary>
    /// The app's main thread for the tests: Forms.Init on a thread of its own, which then runs the
    /// main Looper; each test's body runs there, as a tap would.
    /// </summary>
    static class MainThread
    {
        static readonly Lazy<Looper> Looper = new Lazy<Looper>(() =>
        {
            var ready = new TaskCompletionSource<Looper>();
            var thread = new Thread(() =>
            {
                Forms.Init(new Activity(), null);
                ready.SetResult(Android.OS.Looper.MainLooper);
                Android.OS.Looper.MainLooper.Loop();
            }) { IsBackground = true, Name = "main" };
            thread.Start();
            return ready.Task.Result;
        });

        public static Task Run(Func<Task> body)
        {
            var done = new TaskCompletionSource<bool>();
            Looper.Value.Post(async () =>
            {
                try
                {
                    await body();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Autofac;
using Mj.AppStoreLink;
using Plugin.DeviceInfo;
using ReactiveUI;
using RENTELIO.Secrets;
using SellaNia.Utils.Constants;
using Xunit;
using ZENLANIX.Auth;
using ZENLANIX.Auth.Api.Client;
using ZENLANIX.Auth.Http;
using ZentaTro.Services.Authentication.Models;
using ZENLANIX.Auth.Localization;
using ZENLANIX.Auth.Localization.Impl;
using ZENLANIX.Auth.Repositories.Impl;
using ZENLANIX.Auth.Settings;
using ZENLANIX.Auth.Settings.Impl;
using ZENLANIX.Auth.ViewModels;

namespace SellaNia.Tests
{
    /// <summary>
    /// Sign-in from the login screen against the server stand-in (stubs/server) at
    /// SELLANIA_SERVER, which .ci/run starts; its seed has the user below in North America only.
    /// </summary>
    [Collection(TestDataDir.Collection)]
    public class SignInTests
    {
        /// <summary>The application this build signs in to, and a seeded user with one client account in it.</summary>
        static readonly Guid ApplicationId = AppConstants.SellaNiaAppId;
        const string Email = "omar@northwind.test", Password = "Omar2024!";

        static string Server => Environment.GetEnvironmentVariable("SELLANIA_SERVER")
            ?? throw new InvalidOperationException("Start stubs/server and set SELLANIA_SERVER (.ci/run does both).");

        [Fact]
        public async Task SignInGoesThroughTheTermsOnceAndTheLoginScreenRemembersTheEmail()
        {
            TestDataDir.Ensure();
            using (var container = BuildContainer(out var dialogs, out var navigator))
            {
                var manager = container.Resolve<IAuthManager>();
                var signedIn = new List<UserData>();
                manager.WhenUserSignedIn().Subscribe(signedIn.Add);
                var email = Email;

                var login = container.Resolve<LoginViewModel>();
                login.Init(new LoginViewModelNavArgs(LoginReason.SignInNeeded));
                login.RememberMe = true;
                login.EmailDisplayText = email;

                // A wrong password is refused with the credentials message.
                login.Password = "wrong";
                await ((ReactiveCommand<Unit, Unit>)login.Login).Execute();
                Assert.True(login.IsAuthFailed);
                Assert.Equal(container.Resolve<IFCAuthStrings>().UserEnteredIncorrectCredentialBody, dialogs.Shown.Last().Message);

                // The first sign-in shows each term, and accepting the last one signs the user in.
                login.Password = Password;
                await ((ReactiveCommand<Unit, Unit>)login.Login).Execute();
                for (var index = 0; index < 2; index++)
                {
                    var args = Assert.IsType<TermsViewModelNavArgs>(navigator.Pushed.Last());
                    Assert.Equal(index, args.TermsIndex);
                    var terms = container.Resolve<TermsViewModel>();
                    terms.Init(args);
                    await ((ReactiveCommand<Unit, Unit>)terms.Accept).Execute();
                }
                // Of the four data centers asked, only North America knows the user.
                var user = Assert.Single(signedIn);
                Assert.Equal(email, user.AuthData.Email);
                Assert.Equal("10021", user.AppModel.ClientId);
                Assert.Equal("sellania", container.Resolve<IDefaultSettings>().LastDomain);
                Assert.Equal("North America", container.Resolve<IDefaultSettings>().ActiveDataCenter?.Key);

                // The terms are accepted now, so the next sign-in goes straight to the app.
                var pushes = navigator.Pushed.Count;
                var again = container.Resolve<LoginViewModel>();
                again.Init(new LoginViewModelNavArgs(LoginReason.SessionExpired));
                Assert.Equal(email, again.Email);
                again.Password = Password;
                await ((ReactiveCommand<Unit, Unit>)again.Login).Execute();
                Assert.Equal(2, signedIn.Count);
                Assert.Equal(pushes, navigator.Pushed.Count);
            }
        }

        [Fact]
        public async Task ExpiredApplicationTokenIsRefreshedBeforeTheRequestAndARefusedRefreshAsksForSignIn()
        {
            var dataCenter = Server + "/na";
            var client = new AuthClient(dataCenter);
            var auth = await client.Authenticate(Email, Password);
            var issued = await client.GetApplicationToken(auth.UserId, ApplicationId, "10021", auth.Email, auth.AuthenticationCode);
            var expired = DateTimeOffset.UtcNow.AddSeconds(-5).ToUnixTimeSeconds() + ".old";
            var models = new List<ApplicationModel>();

            // The server takes the call only with the tokens the refresh gave.
            var handler = new AuthHttpClientHandler(dataCenter, new ApplicationModel { ApplicationToken = expired, RefreshToken = issued.RefreshToken }, models.Add);
            var answer = await new HttpClient(handler).GetAsync(dataCenter + "/SellaNia/v19/user/branchLocation");
            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
            Assert.False(AppTokenHelper.IsTokenExpired(Assert.Single(models).ApplicationToken));

            // The refresh retired the old refresh token, so a second use of it is refused.
            handler = new AuthHttpClientHandler(dataCenter, new ApplicationModel { ApplicationToken = expired, RefreshToken = issued.RefreshToken }, models.Add);
            var refused = await new HttpClient(handler).GetAsync(dataCenter + "/SellaNia/v19/user/branchLocation");
            Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
            Assert.Null(models.Last());
        }

        static Autofac.IContainer BuildContainer(out RecordedUserDialogs dialogs, out RecordingNavigator navigator)
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<ViewModelsModule>();
            builder.RegisterModule<RepositoryModule>();
            builder.RegisterModule<SettingModule>();
            builder.RegisterModule<FCAuthLocalizationModule>();
            dialogs = new RecordedUserDialogs();
            navigator = new RecordingNavigator();
            builder.RegisterInstance(dialogs).As<IUserDialogs>();
            builder.RegisterInstance(navigator).As<IFCAuthNavigator>();
            builder.RegisterInstance(new TestEnvironment(Server)).As<IAppEnvironment>();
            builder.RegisterInstance(SecretService.SecretManager).As<ISecretManager>();
            builder.RegisterInstance(CrossDevice.Network).As<INetwork>();
            builder.RegisterInstance(new AppStoreLink()).As<IAppStoreLink>();
            builder.RegisterInstance(new ForegroundApp()).As<IAppStateService>();
            builder.RegisterInstance(DispatchProxy.Create<IAuthTheme, DefaultsProxy>()).As<IAuthTheme>();
            var container = builder.Build();

            container.Resolve<IDefaultSettings>().EnvironmentDescription = TestEnvironment.Name;
            container.Resolve<IFCAuthLocalization>().Bind(container.Resolve<IFCAuthStrings>(), null, CultureInfo.GetCultureInfo("en-US"), true);
            var manager = container.Resolve<IAuthManager>();
            manager.Features = FeatureFlags.RememberMe;
            manager.ApplicationId = ApplicationId;
            manager.TermsTextList = () => new List<TermsOfServiceModel>
            {
                new TermsOfServiceModel("EULA", EULATypes.Default),
                new TermsOfServiceModel("Maps", EULATypes.GoogleMaps)
            };
            return container;
        }

        /// <summary>The production data centers, each at its prefix on the server stand-in.</summary>
        internal class TestEnvironment : IAppEnvironment
        {
            public const string Name = "Loopback";

            public TestEnvironment(string server)
            {
                DataCenters = new[] { ("North America", "na"), ("Australia", "au"), ("Europe", "eu"), ("Mexico", "mx") }
                    .Select(d => new KeyValuePair<string, string>(d.Item1, $"{server}/{d.Item2}")).ToList();
            }

            public string Description => Name;
            public List<KeyValuePair<string, string>> DataCenters { get; }
            public List<IAppEnvironment> AllEnvironments() => new List<IAppEnvironment> { this };
        }

        class RecordingNavigator : IFCAuthNavigator
        {
            public List<object> Pushed { get; } = new List<object>();
            public void SetRoot<TViewModel>(object args = null) where TViewModel : INotifyPropertyChanged => Pushed.Add(args);
            public Task Push<TViewModel>(object args = null, bool animated = true) where TViewModel : INotifyPropertyChanged
            {
                Pushed.Add(args);
                return Task.CompletedTask;
            }
            public Task Pop(INotifyPropertyChanged viewModel = null, bool animated = true) => Task.CompletedTask;
            public object ResolvePage<TViewModel>(object args = null) where TViewModel : INotifyPropertyChanged => null;
        }

        internal class ForegroundApp : IAppStateService
        {
            public bool IsAppInForeground { get; set; } = true;
            public bool IsIOS => false;
            public bool IsAndroid => true;
        }

        /// <summary>Answers every member with its type's default: the theme only colours the pages.</summary>
        public class DefaultsProxy : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args)
                => targetMethod.ReturnType.IsValueType ? Activator.CreateInstance(targetMethod.ReturnType) : null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reactive;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Autofac;
using Mj.AppStoreLink;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.DeviceInfo;
using ReactiveUI;
using RENTELIO.Secrets;
using Xunit;
using ZENLANIX.Auth;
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
    /// <summary>Sign-in from the login screen, with the auth API answered by a listener on 127.0.0.1.</summary>
    [Collection(TestDataDir.Collection)]
    public class SignInTests
    {
        [Fact]
        public async Task SignInGoesThroughTheTermsOnceAndTheLoginScreenRemembersTheEmail()
        {
            TestDataDir.Ensure();
            using (var server = new FakeAuthServer())
            using (var container = BuildContainer(server.BaseUrl, out var dialogs, out var navigator))
            {
                var manager = container.Resolve<IAuthManager>();
                var signedIn = new List<UserData>();
                manager.WhenUserSignedIn().Subscribe(signedIn.Add);
                var email = "driver." + Guid.NewGuid().ToString("N").Substring(0, 12) + "@example.com";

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
                login.Password = FakeAuthServer.Password;
                await ((ReactiveCommand<Unit, Unit>)login.Login).Execute();
                for (var index = 0; index < 2; index++)
                {
                    var args = Assert.IsType<TermsViewModelNavArgs>(navigator.Pushed.Last());
                    Assert.Equal(index, args.TermsIndex);
                    var terms = container.Resolve<TermsViewModel>();
                    terms.Init(args);
                    await ((ReactiveCommand<Unit, Unit>)terms.Accept).Execute();
                }
                var user = Assert.Single(signedIn);
                Assert.Equal(email, user.AuthData.Email);
                Assert.Equal("42", user.AppModel.ClientId);
                Assert.Equal("fleet.example", container.Resolve<IDefaultSettings>().LastDomain);

                // The terms are accepted now, so the next sign-in goes straight to the app.
                var pushes = navigator.Pushed.Count;
                var again = container.Resolve<LoginViewModel>();
                again.Init(new LoginViewModelNavArgs(LoginReason.SessionExpired));
                Assert.Equal(email, again.Email);
                again.Password = FakeAuthServer.Password;
                await ((ReactiveCommand<Unit, Unit>)again.Login).Execute();
                Assert.Equal(2, signedIn.Count);
                Assert.Equal(pushes, navigator.Pushed.Count);
            }
        }

        [Fact]
        public async Task ExpiredApplicationTokenIsRefreshedBeforeTheRequestAndARefusedRefreshAsksForSignIn()
        {
            using (var server = new FakeAuthServer())
            {
                var models = new List<ApplicationModel>();
                var expired = DateTimeOffset.UtcNow.AddSeconds(-5).ToUnixTimeSeconds() + ".old";

                var handler = new AuthHttpClientHandler(server.BaseUrl, new ApplicationModel { ApplicationToken = expired, RefreshToken = "refresh-1" }, models.Add);
                var sent = await new HttpClient(handler).GetStringAsync(server.BaseUrl + "/echo/apptoken");
                Assert.EndsWith(".renewed", Assert.Single(models).ApplicationToken);
                Assert.Equal(JsonConvert.SerializeObject(models[0].ApplicationToken), sent);

                handler = new AuthHttpClientHandler(server.BaseUrl, new ApplicationModel { ApplicationToken = expired, RefreshToken = "revoked" }, models.Add);
                var refused = await new HttpClient(handler).GetAsync(server.BaseUrl + "/echo/apptoken");
                Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
                Assert.Null(models.Last());
            }
        }

        static Autofac.IContainer BuildContainer(string dataCenterUrl, out RecordedUserDialogs dialogs, out RecordingNavigator navigator)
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
            builder.RegisterInstance(new TestEnvironment(dataCenterUrl)).As<IAppEnvironment>();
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
            manager.ApplicationId = FakeAuthServer.ApplicationId;
            manager.TermsTextList = () => new List<TermsOfServiceModel>
            {
                new TermsOfServiceModel("EULA", EULATypes.Default),
                new TermsOfServiceModel("Maps", EULATypes.GoogleMaps)
            };
            return container;
        }

        internal class TestEnvironment : IAppEnvironment
        {
            public const string Name = "Loopback";

            public TestEnvironment(string url)
            {
                DataCenters = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("North America", url) };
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

    /// <summary>
    /// The auth routes of a sign-in and of a token refresh, for any email with the one password,
    /// under /na like the server stand-in's North America data center; /na/echo/apptoken answers
    /// the AppToken header it got.
    /// </summary>
    sealed class FakeAuthServer : IDisposable
    {
        public const string Password = "Pa55word!";
        public static readonly Guid ApplicationId = Guid.NewGuid();
        readonly HttpListener _listener = new HttpListener();

        public FakeAuthServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = $"http://127.0.0.1:{port}/na";
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        public string BaseUrl { get; }

        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }

                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                var request = body.Length > 0 ? JObject.Parse(body) : new JObject();
                object answer = null;
                switch (context.Request.Url.AbsolutePath)
                {
                    case "/na/auth/authenticate" when (string)request["Password"] == Password:
                        answer = new { UserId = Guid.NewGuid(), AuthenticationCode = "code", Email = (string)request["Email"] };
                        break;
                    case "/na/auth/users/applications":
                        answer = new[] { new { ProductId = ApplicationId, ClientId = "42", Domain = "fleet.example" } };
                        break;
                    // The refresh client sends camelCase names (Refit's default serializer).
                    case "/na/auth/applicationtoken/refresh" when (string)request.GetValue("RefreshToken", StringComparison.OrdinalIgnoreCase) == "refresh-1":
                        answer = new { ApplicationToken = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds() + ".renewed", RefreshToken = "refresh-2" };
                        break;
                    case "/na/echo/apptoken":
                        answer = context.Request.Headers["AppToken"];
                        break;
                    case "/na/auth/applicationtoken":
                        var expiry = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds();
                        answer = new { ApplicationId, ClientId = (string)request["ClientId"], Email = (string)request["Email"], ApplicationToken = expiry + ".token" };
                        break;
                }

                context.Response.StatusCode = answer == null ? 401 : 200;
                var bytes = System.Text.Encoding.UTF8.GetBytes(answer == null ? "{}" : JsonConvert.SerializeObject(answer));
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }
}

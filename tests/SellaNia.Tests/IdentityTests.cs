using System;
using System.IO;
using System.Threading.Tasks;
using Acr.Settings;
using Acr.UserDialogs;
using Autofac;
using SellaNia.Identity;
using SellaNia.Identity.Impl;
using SellaNia.Localization.Impl;
using SellaNia.Maps;
using SellaNia.Settings;
using SellaNia.Settings.Impl;
using SellaNia.Utils.Constants;
using Xunit;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.Services.Authentication.Models;

namespace SellaNia.Tests
{
    [Collection(TestDataDir.Collection)]
    public class IdentityTests
    {
        sealed class Toast : IDisposable
        {
            public bool Disposed;
            public void Dispose() => Disposed = true;
        }

        [Fact]
        public async Task SignInIsStoredAcrossARestartAndSignOutClearsTheSession()
        {
            var dir = TestDataDir.Ensure();
            var builder = new ContainerBuilder();
            builder.RegisterModule<SettingsModule>();
            builder.RegisterModule<LocalizationModule>();
            builder.RegisterModule<UserModule>();
            builder.RegisterInstance(UserDialogs.Instance).As<IUserDialogs>();
            using var container = builder.Build();

            var user = container.Resolve<IUser>();
            var settings = container.Resolve<IUserSettings>();
            var appSettings = container.Resolve<IAppSettings>();
            var signedIn = 0;
            SignOutReason? signedOut = null;
            user.SignedIn += (s, e) => signedIn++;
            user.SignedOut += (s, reason) => signedOut = reason;

            var email = "dana-" + Guid.NewGuid().ToString("N") + "@northwind.test";
            var appModel = new ApplicationModel { ApplicationId = AppConstants.SellaNiaAppId, ClientId = "10021", Email = email };
            user.SignIn(email, appModel, new SellaNia.Settings.AuthenticationModel { Email = email }, true);

            Assert.True(user.IsAuthenticated);
            Assert.Equal(1, signedIn);
            Assert.False(appSettings.IsCaldeZa);
            Assert.False(settings.IsImpersonatedUser);
            settings.InitialPosition = new GpsPosition { Latitude = 45.5, Longitude = -73.6 };
            settings.UserDetail = new UserDetailDto();
            settings.LatestViewPort = new ViewPort(new ZENLANIX.Position(46, -74), new ZENLANIX.Position(45, -73), 12);

            // A new store over the same file is what the next start of the app binds.
            var restarted = new JsonFileSettings(Path.Combine(dir, "Settings.json")).Bind<UserSettings>();
            Assert.Equal(email, restarted.Email);
            Assert.Equal(AppConstants.SellaNiaAppId, restarted.AppModel.ApplicationId);
            Assert.Equal("10021", restarted.AppModel.ClientId);
            Assert.True(restarted.RememberMe);

            var toast = new Toast();
            user.ImpersonationToast = toast;
            await user.SignOut(SignOutReason.UserInitiated);

            Assert.False(user.IsAuthenticated);
            Assert.Equal(SignOutReason.UserInitiated, signedOut);
            Assert.True(toast.Disposed);
            Assert.Null(user.ImpersonationToast);
            Assert.Null(settings.AppModel);
            Assert.Null(settings.AuthData);
            Assert.Null(settings.InitialPosition);
            Assert.Null(settings.UserDetail);
            Assert.False(settings.RememberMe);

            restarted = new JsonFileSettings(Path.Combine(dir, "Settings.json")).Bind<UserSettings>();
            Assert.Equal(string.Empty, restarted.Email);
            Assert.Null(restarted.AppModel);
        }
    }
}

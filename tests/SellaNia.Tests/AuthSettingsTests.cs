using System;
using System.Collections.Generic;
using System.IO;
using Acr.Settings;
using Autofac;
using Xunit;
using ZENLANIX.Auth.Localization;
using ZENLANIX.Auth.Localization.Impl;
using ZENLANIX.Auth.Settings;
using ZENLANIX.Auth.Settings.Impl;

namespace SellaNia.Tests
{
    [Collection(TestDataDir.Collection)]
    public class AuthSettingsTests
    {
        [Fact]
        public void AcceptedTermsAreKeptPerUserAndSignInSettingsSurviveARestart()
        {
            var dir = TestDataDir.Ensure();
            var builder = new ContainerBuilder();
            builder.RegisterModule<SettingModule>();
            using (var container = builder.Build())
            {
                var settings = container.Resolve<IDefaultSettings>();
                var local = container.Resolve<IDefaultLocalSettings>();
                var first = "first-" + Guid.NewGuid().ToString("N") + "@example.com";

                settings.CurrentEmail = first;
                local.TermsOfServicesAccepted = new List<int> { 1, 4 };
                settings.CurrentEmail = "other-" + Guid.NewGuid().ToString("N") + "@example.com";
                Assert.Empty(local.TermsOfServicesAccepted);

                settings.CurrentEmail = first;
                settings.ActiveDataCenter = new KeyValuePair<string, string>("Europe", "https://eu.hosting.example");

                // A new store over the same file is what the next start of the app sees.
                var restarted = new JsonFileSettings(Path.Combine(dir, "Settings.json"));
                var restartedSettings = restarted.Bind<DefaultSettings>();
                Assert.Equal(first, restartedSettings.CurrentEmail);
                Assert.Equal("Europe", restartedSettings.ActiveDataCenter?.Key);
                Assert.Equal(new List<int> { 1, 4 },
                    new DefaultLocalSettings(new SettingsServiceImpl(restarted), restartedSettings).TermsOfServicesAccepted);
            }
        }

        [Fact]
        public void EverySignInTextIsBoundFromThePartsResources()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<FCAuthLocalizationModule>();
            using (var container = builder.Build())
            {
                var strings = container.Resolve<IFCAuthStrings>();
                container.Resolve<IFCAuthLocalization>().Bind(strings, null, System.Globalization.CultureInfo.GetCultureInfo("en-US"), true);

                Assert.Equal("Logging In", strings.LoggingIn);
                Assert.Equal("Forgot your password?", strings.ForgotPassword);
            }
        }
    }
}

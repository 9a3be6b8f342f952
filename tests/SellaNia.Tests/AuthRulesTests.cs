/*
 * Checks two rules that the sign-in screens depend on, without the screens: ValidationImpl's
 * password check against a fixed policy with English texts, and AuthHttpClientHandler's token
 * refresh against the server. The second class checks what the sign-in side keeps on the device:
 * secrets for the silent sign-in, also found under a lower-cased email, and settings written
 * through SettingModule that a new JsonFileSettings over the same file reads back. That class
 * shares TestDataDir's collection, so xUnit does not run it in parallel with the other tests in
 * that collection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.Settings;
using Autofac;
using Refit;
using RENTELIO.Secrets;
using SellaNia.Utils.Constants;
using Xunit;
using ZENLANIX.Auth.Api.Client;
using ZENLANIX.Auth.Api.Client.Contracts;
using ZENLANIX.Auth.Http;
using ZENLANIX.Auth.Localization;
using ZENLANIX.Auth.Localization.Impl;
using ZENLANIX.Auth.Settings;
using ZENLANIX.Auth.Settings.Impl;
using ZENLANIX.Auth.ViewModels.Services.Impl;
using ZentaTro.Services.Authentication.Models;

namespace SellaNia.Tests
{
    /// <summary>Rules of the sign-in side that the jobs rest on: the password policy and the token refresh.</summary>
    public class AuthRulesTests
    {
        /// <summary>
        /// A policy with every rule switched on: 7 to 12 characters, at least one digit,
        /// upper-case, lower-case and punctuation character, no angle brackets by RegExp, and no
        /// match with the user id.
        /// </summary>
        static readonly PasswordPolicyModel Policy = new PasswordPolicyModel
        {
            CompositionPolicy = new PasswordCompositionPolicy
            {
                MinLength = 7,
                MaxLength = 12,
                RequireNumericChar = true,
                RequireUppercaseChar = true,
                RequireLowercaseChar = true,
                RequirePunctuationChar = true,
                RegExp = "^[^<>]*$",
                ShouldNotMatchUserId = true
            }
        };

        /// <summary>
        /// A container with only the localization module, bound to en-US, so the expected messages
        /// are the English texts that ValidationImpl reads.
        /// </summary>
        static IFCAuthStrings BoundStrings()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<FCAuthLocalizationModule>();
            var container = builder.Build();
            var strings = container.Resolve<IFCAuthStrings>();
            container.Resolve<IFCAuthLocalization>().Bind(strings, null, CultureInfo.GetCultureInfo("en-US"), true);
            return strings;
        }

        [Theory]
        [InlineData("Abcdef1!", null)]
        [InlineData("Ab1!", nameof(IFCAuthStrings.PasswordPolicyMinLengthMsg))]
        [InlineData("Abcdefghij1!x", nameof(IFCAuthStrings.PasswordPolicyMaxLengthMsg))]
        [InlineData("Abcdefg!", nameof(IFCAuthStrings.PasswordPolicyReqNumCharMsg))]
        [InlineData("abcdef1!", nameof(IFCAuthStrings.PasswordPolicyReqUppCMsg))]
        [InlineData("ABCDEF1!", nameof(IFCAuthStrings.PasswordPolicyReqLowCMsg))]
        [InlineData("Abcdefg1", nameof(IFCAuthStrings.PasswordPolicyReqPuncMsg))]
        [InlineData("Abc def1!", nameof(IFCAuthStrings.PasswordPolicyConSpaceMsg))]
        [InlineData("Abcdéf1!", nameof(IFCAuthStrings.PasswordPolicyConNonAsciiMsg))]
        [InlineData("Abc<def1!", nameof(IFCAuthStrings.PasswordPolicyRegExpErrorMsg))]
        [InlineData("Me1!@x.io", nameof(IFCAuthStrings.PasswordPolicyShouldNotMatchUserIdErrorMsg))]
        public void NewPasswordIsCheckedAgainstThePolicyRuleByRule(string password, string expectedMessage)
        {
            var strings = BoundStrings();
            // The user id given here is what the ShouldNotMatchUserId case is compared against.
            var result = new ValidationImpl(strings).ValidatePasswordPolicy(password, "me1!@X.io", Policy);

            // Only the first rule broken is reported; the texts state their limits themselves.
            var expected = expectedMessage == null ? null : (string)typeof(IFCAuthStrings).GetProperty(expectedMessage).GetValue(strings);
            // Success and ErrorMessage have to agree: no message when the password is valid, and
            // the broken rule's message when it is not.
            Assert.Equal(expected, result.ErrorMessage);
            Assert.Equal(expected == null, result.Success);
        }

        [Fact]
        public async Task ExpiredApplicationTokenIsRefreshedBeforeTheRequestAndARefusedRefreshAsksForSignIn()
        {
            var dataCenter = TheApp.Server + "/na";
            var client = new AuthClient(dataCenter);
            var auth = await client.Authenticate(TheApp.Email, TheApp.Password);
            // A real sign-in and token request give a refresh token that the server accepts; only
            // that refresh token is used below.
            var issued = await client.GetApplicationToken(auth.UserId, AppConstants.SellaNiaAppId, "10021", auth.Email, auth.AuthenticationCode);
            // The token has the form "expiry seconds.random", with the expiry five seconds in the
            // past, so the handler sees it as expired before it sends anything.
            var expired = DateTimeOffset.UtcNow.AddSeconds(-5).ToUnixTimeSeconds() + ".old";
            var models = new List<ApplicationModel>();

            // The server takes the call only with the tokens the refresh gave.
            var handler = new AuthHttpClientHandler(dataCenter, new ApplicationModel { ApplicationToken = expired, RefreshToken = issued.RefreshToken }, models.Add);
            // The OK answer shows that the request went out with the tokens from the refresh.
            var answer = await new HttpClient(handler).GetAsync(dataCenter + "/SellaNia/v19/user/branchLocation");
            Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
            // The handler reported exactly one new model through its callback, and that model's
            // application token is not expired.
            Assert.False(AppTokenHelper.IsTokenExpired(Assert.Single(models).ApplicationToken));

            // The refresh retired the old refresh token, so a second use of it is refused: a 401
            // to the app's API clients.
            handler = new AuthHttpClientHandler(dataCenter, new ApplicationModel { ApplicationToken = expired, RefreshToken = issued.RefreshToken }, models.Add);
            // A Refit client over the same handler shows how a refused refresh reaches the app's
            // API calls.
            var api = RestService.For<SellaNia.Repositories.ISellaNiaApi>(new HttpClient(handler) { BaseAddress = new Uri(dataCenter + "/SellaNia/v19") });
            var refused = await Assert.ThrowsAsync<ApiException>(() => api.CanAssignResourceToAsset(Guid.Empty, null));
            Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
            // After the refused refresh, the callback was given null, which is the last entry in
            // the list.
            Assert.Null(models.Last());
        }
    }

    /// <summary>What the sign-in side keeps on the phone: the passwords for the silent sign-in and the accepted terms.</summary>
    [Collection(TestDataDir.Collection)]
    public class AuthStoredDataTests
    {
        [Fact]
        public void StoredPasswordValidatesUnderAnyCaseOfTheEmailAndNoOtherDoes()
        {
            // Ensure prepares the test data directory before the secret service is used.
            TestDataDir.Ensure();
            // A new mixed-case email on each run means no secret from an earlier run can affect
            // the first check.
            var email = "Driver." + Guid.NewGuid().ToString("N") + "@Example.com";
            ISecretManager secrets = SecretService.SecretManager;

            // An email with no stored secret gives null.
            Assert.Null(secrets.GetSecretByKeyAsSecureString(email));

            secrets.StoreSecret(email, "Pa55word!");
            Assert.True(secrets.ValidateSecret(email, "Pa55word!"));
            Assert.True(secrets.ValidateSecret(email.ToLower(), "Pa55word!"));
            // The email's case is ignored, but the password's case is not.
            Assert.False(secrets.ValidateSecret(email, "pa55word!"));

            // Letters beyond ASCII are kept too.
            secrets.StoreSecret(email, "Päßwört€1");
            Assert.True(secrets.ValidateSecret(email, "Päßwört€1"));

            secrets.RemoveSecret(email);
            // After the secret is removed, the earlier password no longer validates either.
            Assert.False(secrets.ValidateSecret(email, "Pa55word!"));
        }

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
                // Accepted terms are kept under the current email: after CurrentEmail switches to
                // another user, the list reads empty instead of showing the first user's terms.
                local.TermsOfServicesAccepted = new List<int> { 1, 4 };
                settings.CurrentEmail = "other-" + Guid.NewGuid().ToString("N") + "@example.com";
                Assert.Empty(local.TermsOfServicesAccepted);

                settings.CurrentEmail = first;
                // Set after switching back, so the file holds the first user's email together with
                // this data center.
                settings.ActiveDataCenter = new KeyValuePair<string, string>("Europe", "https://eu.hosting.example");

                // A new store over the same file is what the next start of the app sees.
                var restarted = new JsonFileSettings(Path.Combine(dir, "Settings.json"));
                // Binding DefaultSettings on the new store reads the same keys that the
                // container's settings wrote.
                var restartedSettings = restarted.Bind<DefaultSettings>();
                Assert.Equal(first, restartedSettings.CurrentEmail);
                Assert.Equal("Europe", restartedSettings.ActiveDataCenter?.Key);
                // A fresh DefaultLocalSettings over the reloaded store returns the first user's
                // terms in the order they were saved.
                Assert.Equal(new List<int> { 1, 4 },
                    new DefaultLocalSettings(new SettingsServiceImpl(restarted), restartedSettings).TermsOfServicesAccepted);
            }
        }
    }
}

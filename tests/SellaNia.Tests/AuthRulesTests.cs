using System;
using System.Globalization;
using Autofac;
using RENTELIO.Secrets;
using Xunit;
using ZENLANIX.Auth.Api.Client;
using ZENLANIX.Auth.Api.Client.Contracts;
using ZENLANIX.Auth.Localization;
using ZENLANIX.Auth.Localization.Impl;
using ZENLANIX.Auth.ViewModels.Services.Impl;

namespace SellaNia.Tests
{
    public class AuthRulesTests
    {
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
            var result = new ValidationImpl(strings).ValidatePasswordPolicy(password, "me1!@X.io", Policy);

            // Only the first rule broken is reported; the texts state their limits themselves.
            var expected = expectedMessage == null ? null : (string)typeof(IFCAuthStrings).GetProperty(expectedMessage).GetValue(strings);
            Assert.Equal(expected, result.ErrorMessage);
            Assert.Equal(expected == null, result.Success);
        }

        [Fact]
        public void ApplicationTokenExpiresAtTheSecondItStartsWith()
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            Assert.False(AppTokenHelper.IsTokenExpired((now + 60) + ".signed"));
            Assert.True(AppTokenHelper.IsTokenExpired((now - 1) + ".signed"));
            Assert.True(AppTokenHelper.IsTokenExpired("no-expiry"));
        }
    }

    [Collection(TestDataDir.Collection)]
    public class SecretManagerTests
    {
        [Fact]
        public void StoredPasswordValidatesUnderAnyCaseOfTheEmailAndNoOtherDoes()
        {
            TestDataDir.Ensure();
            var email = "Driver." + Guid.NewGuid().ToString("N") + "@Example.com";
            ISecretManager secrets = SecretService.SecretManager;

            Assert.Null(secrets.GetSecretByKeyAsSecureString(email));

            secrets.StoreSecret(email, "Pa55word!");
            Assert.True(secrets.ValidateSecret(email, "Pa55word!"));
            Assert.True(secrets.ValidateSecret(email.ToLower(), "Pa55word!"));
            Assert.False(secrets.ValidateSecret(email, "pa55word!"));

            secrets.RemoveSecret(email);
            Assert.False(secrets.ValidateSecret(email, "Pa55word!"));
        }
    }
}

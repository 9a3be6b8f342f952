/*
 * Contract for the object behind the sign-in flow: it opens login, change-password and terms
 * screens, offers offline credential checks, and exposes observables for sign-up, sign-in,
 * password change, impersonation and environment change. It also holds the app's identity, version
 * numbers, store ids and enabled feature flags.
 */
using System;
using System.Collections.Generic;

namespace ZENLANIX.Auth
{
    public interface IAuthManager
    {
        FcAuthScreenType LastScreenType { get; set; }

        Action<ErrorDetail> ActionOnErrorOccurred { get; set; }

        /// <summary>
        /// Both login calls use LoginReason.FirstTime when no reason is given.
        /// </summary>
        void NavigateToLoginScreen(LoginReason loginReason = LoginReason.FirstTime);

        void PushToLoginScreen(LoginReason loginReason = LoginReason.FirstTime);

        void NavigateToChangePasswordScreen(string email);

        IObservable<UserData> WhenSignUpCompleted();

        IObservable<UserData> OnImpersonationStarted();

        IObservable<UserData> WhenUserSignedIn();

        IObservable<UserData> WhenPasswordChanged();

        IObservable<bool> WhenDidChangeEnvironment();

        void NavigateToTermsScreen();

        bool ValidateAuthenticaticationOffline(string email, string password);

        EventHandler WhenGetStartedClicked { get; set; }

        /// <summary>
        /// A delegate rather than a list, so the terms are produced only when it is invoked.
        /// </summary>
        Func<List<TermsOfServiceModel>> TermsTextList { get; set; }

        string ApplicationName { get; set; }

        Guid ApplicationId { get; set; }

        string ApplicationVersionText { get; set; }

        int ApplicationVersionNumber { get; set; }

        int ApplicationMinSuggestedVersion { get; set; }

        int ApplicationMinSupportedVersion { get; set; }

        string AndroidPackageId { get; set; }

        string ItunesAppStoreId { get; set; }

        FeatureFlags Features { get; set; }

        ApplicationTypeEnum ApplicationType { get; set; }
    }
}

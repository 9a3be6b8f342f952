/*
 * Holds application-wide authentication settings and a set of Rx subjects for sign-up, sign-in,
 * impersonation, password change and environment change. Code holding the IAuthTriggers side calls
 * OnNext on the Subject properties, while subscribers get the very same instances as IObservable
 * through the When and On methods. The navigation helpers hand off to the injected navigator: they
 * either replace the root with the login screen or push a screen onto the stack. Offline
 * credential checks go to the secret manager.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using RENTELIO.Secrets;

namespace ZENLANIX.Auth.ViewModels.Services.Impl
{
    public class DefaultAuthManager : IAuthManager, IAuthTriggers
    {
        private readonly IFCAuthNavigator navigator;
        private readonly ISecretManager _secretManager;

        public Guid ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public string ApplicationVersionText { get; set; } = string.Empty;
        public string AndroidPackageId { get; set; } = string.Empty;
        public string ItunesAppStoreId { get; set; } = string.Empty;
        /// <summary>
        /// The three version numbers start at -1 until a caller assigns them.
        /// </summary>
        public int ApplicationVersionNumber { get; set; } = -1;
        public int ApplicationMinSuggestedVersion { get; set; } = -1;
        public int ApplicationMinSupportedVersion { get; set; } = -1;
        public FeatureFlags Features { get; set; } = FeatureFlags.Default;
        /// <summary>
        /// Each subject is get-only and created once, so every publisher and subscriber shares it
        /// for the manager's lifetime; a plain Subject keeps no history, so subscribers see only
        /// values pushed after they subscribe.
        /// </summary>
        public Subject<UserData> SignUpCompleted { get; } = new Subject<UserData>();
        public Subject<UserData> UserSignedIn { get; } = new Subject<UserData>();
        public Subject<UserData> ImpersonationStarted { get; } = new Subject<UserData>();
        public Subject<UserData> PasswordChanged { get; } = new Subject<UserData>();
        public Subject<bool> EnvironmentChanged { get; } = new Subject<bool>();

        public DefaultAuthManager(
            IFCAuthNavigator navigator,
            ISecretManager secretManager)
        {
            this.navigator = navigator;
            _secretManager = secretManager;
        }

        /// <summary>
        /// SetRoot replaces the navigation stack, so the user cannot go back past the login screen;
        /// PushToLoginScreen below keeps the current screen underneath instead.
        /// </summary>
        public void NavigateToLoginScreen(LoginReason loginReason)
        {
            navigator.SetRoot<LoginViewModel>(new LoginViewModelNavArgs(loginReason, ""));
        }

        public void PushToLoginScreen(LoginReason loginReason)
        {
            navigator.Push<LoginViewModel>(new LoginViewModelNavArgs(loginReason, ""));
        }

        public void NavigateToChangePasswordScreen(string email)
        {
            navigator.Push<ChangePasswordViewModel>(new ChangePasswordViewModelNavArgs(email, string.Empty, false));
        }

        public void NavigateToTermsScreen()
        {
            // Null user data with index 0 makes TermsViewModel.Init open the first terms entry in
            // read-only mode, showing Back and Next rather than Accept and Decline.
            navigator.Push<TermsViewModel>(new TermsViewModelNavArgs(null, 0));
        }

        /// <summary>
        /// Returns the secret manager's answer unchanged; no network call is made here.
        /// </summary>
        public bool ValidateAuthenticaticationOffline(string email, string password)
        {
            return _secretManager.ValidateSecret(email, password);
        }

        public Action<ErrorDetail> ActionOnErrorOccurred { get; set; }
        /// <summary>
        /// Stays null until assigned; TermsViewModel calls it directly in Init, so it must be set
        /// before any terms screen opens.
        /// </summary>
        public Func<List<TermsOfServiceModel>> TermsTextList { get; set; }

        public IObservable<UserData> WhenSignUpCompleted()
        {
            return SignUpCompleted;
        }

        public IObservable<UserData> WhenUserSignedIn()
        {
            return UserSignedIn;
        }

        public IObservable<UserData> OnImpersonationStarted()
        {
            return ImpersonationStarted;
        }

        public IObservable<UserData> WhenPasswordChanged()
        {
            return PasswordChanged;
        }

        public IObservable<bool> WhenDidChangeEnvironment()
        {
            return EnvironmentChanged;
        }

        public EventHandler WhenGetStartedClicked { get; set; }

        /// <summary>
        /// Written by view model Init methods, such as SupportLogin and Terms, each time their
        /// screen opens.
        /// </summary>
        public FcAuthScreenType LastScreenType { get; set; }
        public ApplicationTypeEnum ApplicationType { get; set; }
    }
}

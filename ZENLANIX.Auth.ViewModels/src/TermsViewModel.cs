/*
 * Shows one entry of the terms list from AuthManager.TermsTextList, chosen by TermsIndex; each
 * further entry opens as a new TermsViewModel pushed at index + 1. When the nav args carry user
 * data with AuthData, the screen is in acceptance mode. Accept records the entry's EULA type in
 * local settings, then moves to the next entry or, after the last one, emits the user through
 * UserSignedIn. Decline removes the type and returns to login. Otherwise the screen is read-only,
 * with Back and Next. Init must run before the commands, which read TermsIndex and _userData.
 */
using ZENLANIX.Auth.Localization;
using ZENLANIX.Auth.ViewModels.Infrastructure;
using Plugin.DeviceInfo;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ZENLANIX.Auth.ViewModels
{
    public class TermsViewModelNavArgs
    {
        public TermsViewModelNavArgs(UserData userData, int termsIndex)
        {
            this.UserData = userData;
            this.TermsIndex = termsIndex;
        }

        public int TermsIndex { get; set; }

        public UserData UserData { get; set; }
    }
    public class TermsViewModel : CoreViewModel
    {
        private UserData _userData { get; set; }
        public ICommand Accept { get; }
        public ICommand Decline { get; }
        public ICommand Back { get; }
        public ICommand Next { get; }

        [Reactive] public bool AcceptDeclineButtonsVisible { get; set; }
        [Reactive] public bool BackButtonVisible { get; set; }
        [Reactive] public bool NextButtonsVisible { get; set; }

        [Reactive] public string TermsText { get; set; }

        [Reactive] public string BackButtonText { get; set; }

        [Reactive] public bool IsContentHtml { get; set; }
        [Reactive] public bool IsContentSimpleText { get; set; }
        public int TermsIndex { get; set; }

        public TermsViewModel(IAuthServices services, INetwork network) : base(services, network)
        {
            Accept = ReactiveCommand.CreateFromTask(async () =>
            {
                try
                {
                    SetIsTermsAndConditionAccepted(true);
                    // With 3 entries, index 1 gives 3 > 2 and pushes index 2, while index 2 gives
                    // 3 > 3, which is false, so the user is signed in; a null list makes the
                    // lifted comparison false and also signs in.
                    if (AuthManager.TermsTextList()?.Count > TermsIndex + 1)
                        await Services.Navigator.Push<TermsViewModel>(new TermsViewModelNavArgs(_userData, TermsIndex + 1));
                    else Services.AuthTriggers.UserSignedIn.OnNext(_userData);

                }
                catch (Exception e)
                {
                    Services.Dialogs.Alert(Strings.FailedToAuthenticate);
                    actionOnErrorOccurred?.Invoke(new ErrorDetail("Login: AcceptTerms&Conditions", e));
                }
            });

            Decline = ReactiveCommand.CreateFromTask(async () =>
            {
                SetIsTermsAndConditionAccepted(false);
                // The accepted type is removed before navigating, and the login screen replaces
                // the whole stack.
                services.AuthManager.NavigateToLoginScreen(LoginReason.Logout);
            });

            Back = ReactiveCommand.CreateFromTask(async () => { await services.Navigator.Pop(); });

            Next = ReactiveCommand.CreateFromTask(async () =>
            {
                // Next is only visible when the list is non-null and has a further entry, per
                // Init.
                if (AuthManager.TermsTextList().Count > TermsIndex + 1)
                {
                    await Services.Navigator.Push<TermsViewModel>(new TermsViewModelNavArgs(_userData, TermsIndex + 1));
                }
            });

            // Defaults until Init runs; Init sets these again for both modes.
            AcceptDeclineButtonsVisible = true;
            BackButtonVisible = false;
        }

        public void Init(TermsViewModelNavArgs args)
        {
            Services.AuthManager.LastScreenType = FcAuthScreenType.Terms;
            TermsIndex = args.TermsIndex;
            _userData = args.UserData;
            var termsList = AuthManager.TermsTextList();
            // Acceptance mode requires user data carrying AuthData, so the null user data passed
            // by DefaultAuthManager.NavigateToTermsScreen opens read-only mode.
            if (args.UserData?.AuthData != null)
            {
                AcceptDeclineButtonsVisible = true;
                BackButtonVisible = false;
            }
            else
            {
                AcceptDeclineButtonsVisible = false;
                BackButtonVisible = true;
                // The first entry offers the cancel text, because Back leaves the terms flow;
                // later entries offer Previous.
                BackButtonText = TermsIndex == 0 ? Strings.CancelResetPasswordButtonText : Strings.Previous;
                NextButtonsVisible = termsList != null && termsList.Count > TermsIndex + 1;
            }

            // Falls back to the generic terms string when the list is missing or too short: with 2
            // entries and index 2, 2 < 3 selects the fallback. A null entry yields null text.
            TermsText = termsList == null || termsList.Count < TermsIndex + 1
                ? Services.Strings.TermsText
                : termsList[TermsIndex]?.Content;

            // False unless an entry exists at the index and flags HTML; the simple-text flag is
            // its exact opposite, so exactly one renderer is visible.
            IsContentHtml = termsList != null && termsList.Count > TermsIndex
                && (termsList[TermsIndex]?.IsContentHtml ?? false);
            IsContentSimpleText = !IsContentHtml;
        }

        private void SetIsTermsAndConditionAccepted(bool isAccepted)
        {
            // The list is changed and then assigned back, so the settings setter runs and stores
            // the new contents.
            var acceptedTermsList = DefaultLocalSettings.TermsOfServicesAccepted;
            var termsList = AuthManager.TermsTextList();
            // Nothing to record when the list is missing, too short for TermsIndex, or the entry is null.
            if (termsList == null || termsList.Count <= TermsIndex || termsList[TermsIndex] == null)
                return;
            // The enum is stored as its int value; Accept adds it only if absent, so repeated
            // accepts leave no duplicates.
            var termsType = (int) termsList[TermsIndex].EULAType;
            if (isAccepted && !acceptedTermsList.Contains(termsType))
            {
                acceptedTermsList.Add(termsType);
                DefaultLocalSettings.TermsOfServicesAccepted = acceptedTermsList;
            }
            else if (!isAccepted)
            {
                // Removing a type that is not present changes nothing, but the list is still
                // written back.
                acceptedTermsList.Remove(termsType);
                DefaultLocalSettings.TermsOfServicesAccepted = acceptedTermsList;
            }
        }

        public async Task OnBackPressedAsync()
        {
            await Services.Navigator.Pop();
        }
    }
}

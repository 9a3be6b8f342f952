/*
 * Drives a support screen where a support user enters a client ID, loads that client's name and
 * its users or resources, filters them by text, and starts impersonating one. Init must run after
 * construction, because LoadUsersList and ImpersonateCommand read the authentication model it
 * stores. FindClientCommand clears the query and reloads from the repository. Typing in UserQuery,
 * after a throttle, or running SearchUserCommand filters the cached list into UsersList with no
 * new request. Whether the list holds users or resources is fixed at construction from the
 * application type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ZENLANIX.Auth.Api.Client;
using ZENLANIX.Auth.Api.Client.Contracts;
using ZENLANIX.Auth.ViewModels.Infrastructure;
using Plugin.DeviceInfo;
using ReactiveUI;
using ReactiveUI.Legacy;
using ReactiveUI.Fody.Helpers;
using BridgeV9ToV10Class = ZENLANIX.Auth.Api.Client.BridgeV9ToV10Class;

namespace ZENLANIX.Auth.ViewModels
{
    public class SupportLoginViewModel : CoreViewModel
    {
        [Reactive] public ReactiveList<ClientUser> UsersList { get; set; }

        [Reactive] public bool IsListVisible { get; set; }

        [Reactive] public bool IsClientIDGoButtonVisible { get; set; }

        [Reactive] public bool IsClientAreaVisible { get; set; }

        [Reactive] public string ClientID { get; set; }

        [Reactive] public string DisplayClientID { get; set; }

        [Reactive] public string ClientDescription { get; set; }

        [Reactive] public string UserQuery { get; set; }

        [Reactive] public bool IsSpinnerVisible { get; private set; }

        [Reactive] public bool IsClientFound { get; private set; }

        [Reactive] public string SearchPlaceholder { get; set; }
        [Reactive] public string SearchNotFoundMessage { get; set; }

        public ICommand FindClientCommand { get; set; }
        public ICommand SearchUserCommand { get; set; }
        public ICommand ImpersonateCommand { get; set; }
        public ICommand LogoutSupport { get; set; }

        /// <summary>
        /// Full list from the last load that returned users, and the source for every search; it is
        /// null until then, and it is emptied (not nulled) when ClientID changes.
        /// </summary>
        private List<ClientUser> _selectedClientUsers { get; set; }
        private BridgeV9ToV10Class.AuthenticationModel _authDetail { get; set; }
        private ClientUserTypeEnum ClientUserType { get; set; }

        public SupportLoginViewModel(IAuthServices services, INetwork network) : base(services, network)
        {
            UsersList = new ReactiveList<ClientUser>();
            // Must be set before the two texts below; it reads ApplicationType once, so later
            // changes to it do not affect this instance.
            ClientUserType = GetClientUserType();
            SearchPlaceholder = ClientUserType == ClientUserTypeEnum.User ? "Search users" : "Search resources";
            SearchNotFoundMessage = ClientUserType == ClientUserTypeEnum.User ? "User Not Found" : "Resource Not Found";
            SetupCommands();
            SetupObservables();
        }

        public void Init(BridgeV9ToV10Class.AuthenticationModel args)
        {
            Services.AuthManager.LastScreenType = FcAuthScreenType.SupportLogin;
            _authDetail = args;
        }

        public async Task OnBackPressedAsync()
        {
            await Services.Navigator.Pop();
        }

        private void SetupCommands()
        {
            // Wraps the synchronous SearchUsers, which filters the cached list in memory.
            SearchUserCommand = ReactiveCommand.CreateFromTask(async () => { SearchUsers(); });

            FindClientCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // Clearing the query shows the new list unfiltered; the change also fires the
                // throttled subscription, which reapplies an empty filter about 500 ms later.
                UserQuery = string.Empty;
                await LoadUsersList();
            });

            ImpersonateCommand = ReactiveCommand.CreateFromTask<string>(async x =>
            {
                // The command parameter must be a GUID string; new Guid throws FormatException for
                // any other format.
                await StartImpersonation(new Guid(x), _authDetail, ClientID, DefaultSettings.RememberMe);
            });

            LogoutSupport = ReactiveCommand.CreateFromTask(async () =>
            {
                Services.Navigator.SetRoot<LoginViewModel>(new LoginViewModelNavArgs(LoginReason.Logout, "support@company.example"));
            });
        }

        private void SetupObservables()
        {
            // WhenAnyValue emits the current value on subscription, and Skip(1) drops it, so only
            // edits clear the cached users and toggle the Go button, which is visible only for a
            // non-empty ID.
            this.WhenAnyValue(x => x.ClientID)
                .Skip(1)
                .Subscribe(clientid =>
                {
                    _selectedClientUsers?.Clear();
                    IsClientIDGoButtonVisible = clientid.Length > 0;
                });

            // Throttle passes on only the last value after 500 ms without changes, so typing "abc"
            // quickly runs a single search for "abc"; results are delivered on the synchronization
            // context captured when this runs.
            this.WhenAnyValue(x => x.UserQuery)
                .Skip(1)
                .Throttle(TimeSpan.FromMilliseconds(500))
                .ObserveOn(System.Threading.SynchronizationContext.Current)
                .Subscribe(query => { SearchUsers(); });
        }

        /// <summary>
        /// Any exception, including a null client detail or a failed users request, leads to the
        /// same alert and blanks the client fields. The finally block turns off the spinner and
        /// sets list visibility on every path.
        /// </summary>
        private async Task LoadUsersList()
        {
            UsersList.Clear();
            IsClientAreaVisible = false;
            IsSpinnerVisible = true;
            try
            {
                var clientDetails = await Services.AuthRepository.GetClientDetail(_authDetail.UserId, ClientID);
                if (clientDetails == null)
                {
                    throw new Exception("Client not found");
                }

                ClientDescription = clientDetails.CompanyDetails?.CompanyName;

                var users = await Services.AuthRepository.GetClientUsers(AuthManager.ApplicationId, ClientID,
                    ClientUserType);
                if (users != null)
                {
                    // ToList materializes the filtered sequence once, so later searches reuse it
                    // without querying again.
                    _selectedClientUsers = users != null ? GetManagedClientUsers(users).ToList() : new List<ClientUser>();
                    UsersList.AddRange(_selectedClientUsers);
                }

                // Set only on success, so it names the client whose list is shown even if ClientID
                // is edited afterwards.
                DisplayClientID = ClientID;
                IsClientAreaVisible = true;
                IsSpinnerVisible = false;
            }
            catch (Exception)
            {
                Services.Dialogs.Alert("Client ID does not exist. Please enter a valid client ID", null, null);
                ClientDescription = string.Empty;
                DisplayClientID = string.Empty;
                IsClientAreaVisible = false;
            }
            finally
            {
                IsListVisible = UsersList.Count > 0;
                IsSpinnerVisible = false;
            }
        }

        /// <summary>
        /// For Fleetfocus only entries with CanBeImpersonated pass; for every other application
        /// type the sequence is returned unfiltered.
        /// </summary>
        private IEnumerable<ClientUser> GetManagedClientUsers(IEnumerable<ClientUser> clientUsers)
        {
            if (AuthManager.ApplicationType == ApplicationTypeEnum.Fleetfocus)
            {
                return clientUsers.Where(x => x.CanBeImpersonated);
            }

            return clientUsers;
        }

        /// <summary>
        /// Does a case-insensitive substring match on Name or Email, so the query "ann" matches the
        /// name "Joanne". An empty or whitespace-only query restores the full cached list.
        /// </summary>
        private void SearchUsers()
        {
            if (_selectedClientUsers == null) return;

            var query = UserQuery.ToLower();
            UsersList.Clear();

            // only preload list if query is empty
            if (string.IsNullOrWhiteSpace(query))
            {
                UsersList.AddRange(_selectedClientUsers);
            }
            else
            {
                UsersList.AddRange(_selectedClientUsers.Where(x =>
                    x.Name.ToLower().Contains(query) || x.Email.ToLower().Contains(query)));
            }

            IsListVisible = UsersList.Count > 0;
        }

        /// <summary>
        /// Only Fleetfocus maps to Resource; Fleetpanion and any other type fall back to User.
        /// </summary>
        private ClientUserTypeEnum GetClientUserType()
        {
            switch (AuthManager.ApplicationType)
            {
                case ApplicationTypeEnum.Fleetpanion:
                    return ClientUserTypeEnum.User;
                case ApplicationTypeEnum.Fleetfocus:
                    return ClientUserTypeEnum.Resource;
                default:
                    return ClientUserTypeEnum.User;
            }
        }
    }
}

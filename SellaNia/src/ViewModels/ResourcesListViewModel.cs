/*
 * A view model for a page that lists resources so the user can assign one to the asset passed in
 * through Init, or create a new resource by name and assign it at once. The constructor starts an
 * unfiltered load, and each later change of the search text starts a throttled, filtered reload.
 * Every load first cancels the pending repository request and clears the list on the main thread,
 * then adds results only if their filter still matches the search text. Assignment needs both the
 * asset set by Init and the item chosen through OnItemSelected or created by the add dialog. On
 * success it notifies the common state service, updates the asset and pops the page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using SellaNia.Models;
using SellaNia.Repositories;
using SellaNia.Services;
using SellaNia.StateServices;
using SellaNia.Utils;
using SellaNia.Utils.RequestsCommon;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.ViewModels.Infrastructure;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;
using ResourceContactInfo= ZentaTro.SellaNia.API.Contracts.ResourceContactInfo;
using WorkStatusEnum = ZentaTro.SellaNia.API.Contracts.Enums.WorkStatusEnum;
using UtilsHelpers = SellaNia.Utils.UtilsHelpers;

namespace SellaNia.ViewModels
{
    public class ResourcesListViewModel : CoreViewModel
    {
        #region private variables
        [Reactive]
        public ObservableCollection<ResourceItemViewModel> ResourcesList { get; set; }

        /// <summary>
        /// Set by OnItemSelected: true for a non-null item, false for null.
        /// </summary>
        [Reactive]
        public bool IsAssignEnabled { get; set; }

        /// <summary>
        /// The four loading-state properties are always written together by ShowLoadingMessage and
        /// HideLoadingMessage.
        /// </summary>
        [Reactive]
        public bool IsLoadingMessageVisible { get; private set; }

        [Reactive]
        public bool IsSpinnerVisible { get;  private set; }

        [Reactive]
        public bool IsListVisible { get;  private set; }

        [Reactive]
        public string LoadingDataMessage { get; private set; }

        /// <summary>
        /// Starts out null; every change after the first one triggers a reload through
        /// SetupObservables, and GetDataFromServerAsync compares against it to drop stale results.
        /// </summary>
        [Reactive]
        public string SearchBarText { get; set; }

        public ImageSource BackButtonImageSource => ImageSource.FromFile(Theme.BackButtonFileName);

        public ImageSource AddNewResourceIcon => ImageSource.FromFile("ic_person_add_white.png");

        public ImageSource ResourceAvatar => ImageSource.FromFile("ic_contact_avatar");
        public ICommand ShowAddNewResourceDialog { get; set; }

        public ICommand AssignResourcePageCommand { get; set; }

        public ICommand CancelPageCommand { get; set; }

        private ICoreServices _services { get; set; }

        private ICommonStateService _commonStateService { get; set; }

        /// <summary>
        /// The item that AssignResourcePageCommand assigns; it is set either by selection, which
        /// also highlights it, or by AddNewResourceDialogAssign to a newly created resource that is
        /// not in the list.
        /// </summary>
        private ResourceItemViewModel _selectedResourceItemViewModel;

        private UtilsHelpers.AppDialogServices _appDialogServices;
        #endregion
        #region private properties

        /// <summary>
        /// Set only by Init and dereferenced by AssignResourcePageCommand, so Init must run before
        /// any assignment.
        /// </summary>
        private AssetViewModel SelectedAsset { get; set; }
        #endregion
        #region Constructors
        public ResourcesListViewModel(ICoreServices services,
            ICommonStateService commonStateService, UtilsHelpers.AppDialogServices appDialogServices) : base(services)
        {
            _services = services;
            _commonStateService = commonStateService;
            _appDialogServices = appDialogServices;
            ResourcesList = new ObservableCollection<ResourceItemViewModel>();

            // Runs the first load on the thread pool without awaiting it, so commands and
            // observables are set up while the request is in flight; list changes inside it are
            // marshalled to the main thread.
            Task.Run(async () =>
            {
                await GetDataFromServerAsync();
            });

            SetupCommands();

            SetupObservables();
        }

        #endregion
        #region Init
        public void Init(ResourceListNavArgs args)
        {
            SelectedAsset = args.SelectedAsset;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Moves the highlight to the given item; a null item leaves the previous selection stored
        /// but shows it as unselected and disables assigning.
        /// </summary>
        public void OnItemSelected(ResourceItemViewModel item)
        {
            UpdateSelectedResourceBackground(item);

            IsAssignEnabled = item != null;
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// The name is prefilled when the user is prompted again after a duplicate; OK only leads
        /// to creation when the entered text is not blank.
        /// </summary>
        private async Task ShowAddResourceDialog(string resourceName = null)
        {
            var prompt = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync(
            new PromptConfig
            {
                Text = string.IsNullOrWhiteSpace(resourceName) ? string.Empty : resourceName,
                CancelText = Strings.Cancel,
                OkText = Strings.Assign,
                Title = Strings.AssignNewResource,
                Message = Strings.PleaseEnterTheFullName,
                Placeholder = Strings.EnterFullName,
                MaxLength = 50,
                InputType = InputType.Name,
                OnTextChanged = args =>
                {
                    // Only an empty value disables OK; "  " has Length 2 and passes here, but it
                    // is then dropped by the blank check below.
                    args.IsValid = args.Value.Length > 0;
                }
            });

            if (!prompt.Ok)
            {
                return;
            }

            resourceName = prompt.Value;

            if (!string.IsNullOrWhiteSpace(resourceName))
            {
                await AddNewResourceDialogAssign(resourceName);
            }
        }

        /// <summary>
        /// Skip(1) ignores the value emitted at subscription so the constructor's load is not
        /// repeated; Throttle keeps only the last value after 0.3 s without typing, so typing "abc"
        /// quickly gives one request for "abc".
        /// </summary>
        private void SetupObservables()
        {
            //this is to search for a specific Resource
            this.WhenAnyValue(x => x.SearchBarText)
                    .Skip(1)
                    .Throttle(TimeSpan.FromSeconds(0.3))
                    .ObserveOn(SynchronizationContext.Current)
                    .Subscribe(async filter =>
                    {
                        await GetDataFromServerAsync(filter);
                    });
        }

        private void SetupCommands()
        {
            // The limit check comes first; a null result ends the command silently, and an
            // exceeded limit shows the alert instead of the name prompt.
            ShowAddNewResourceDialog = ReactiveCommand.Create(async () =>
            {
                var result = await DidExceedUserAndResourcesLimitAsync();

                if (result == null)
                    return;

                if (result.DidExceedLimit)
                {
                    _services.UIAlertService.ShowUsersResourcesLimitAlert();
                    return;
                }

                await ShowAddResourceDialog();
            });

            AssignResourcePageCommand = ReactiveCommand.Create(async () =>
            {

                // The loading dialog is hidden on both the success path and the exception path
                // before any error is shown.
                var dialog = UserDialogsHelper.ShowLoading(_services.Dialogs, _services.Strings.Assigning, _appDialogServices);

                // Both SelectedAsset and the stored selected item must be non-null here.
                var assetItem = new AssetDto
                {
                    AssetId = SelectedAsset.AssetId,
                    ResourceId = _selectedResourceItemViewModel.ResourceID
                };

                try
                {
                    var returnItem = await _services.AssetDetailWebRepository.AssignResourcetoAssetAsync(assetItem);
                    dialog.Hide();
                    // A null response counts as failure: the error is shown and the page stays
                    // open with nothing changed.
                    if (returnItem == null)
                    {
                        ShowErrorAssigningResourceDialog();
                        return;
                    }
                }
                catch (Exception)
                {
                    dialog.Hide();
                    ShowErrorAssigningResourceDialog();
                    return;
                }

                //hard copy set ResourcesListViewModel's selected resource item contactInfo to SelectedAssetViewModel resource item.
                var resourceItem = new ResourceContactInfo
                {
                    ResourceID = _selectedResourceItemViewModel.ResourceID,
                    Description = _selectedResourceItemViewModel.Description,
                    EmailAddress = _selectedResourceItemViewModel.EmailAddress,
                    PhoneNumber = _selectedResourceItemViewModel.PhoneNumber
                };

                _commonStateService.OnDidAssignNewResource(new ResourceContactInfo
                {
                    ResourceID = _selectedResourceItemViewModel.ResourceID,
                    Description = _selectedResourceItemViewModel.Description,
                    EmailAddress = _selectedResourceItemViewModel.EmailAddress,
                    PhoneNumber = _selectedResourceItemViewModel.PhoneNumber
                });

                SelectedAsset.CurrentResourceContactInfo = resourceItem;

                await this._services.ViewModelNavigator.Pop();
            });

            // The pending request is cancelled and the list cleared before navigating back.
            CancelPageCommand = ReactiveCommand.CreateFromTask(async () =>
             {
                 await CancelResourceLoading();
                 await this.Services.ViewModelNavigator.Pop();
             });

        }

        private async Task AddNewResourceDialogAssign(string fullName)
        {
            // The duplicate check only covers the currently loaded, possibly filtered, list and
            // ignores case, so "john smith" matches "John Smith".
            var checkExists = ResourcesList.Any(x => x.Description.Equals(fullName, System.StringComparison.OrdinalIgnoreCase));

            if (checkExists)
            {
                await UserDialogsHelper.ShowAlertAsync(this.Services.Dialogs, Strings.ResourceAlreadyExists, null, Strings.Ok, _appDialogServices);
                // Re-prompts with the typed name so the user can edit it instead of retyping it.
                await ShowAddResourceDialog(fullName);
                return;
            }

            var dialog = UserDialogsHelper.ShowLoading(_services.Dialogs, _services.Strings.Creating, _appDialogServices);

            var resourceItem = new ResourceContactInfo
            {
                Description = fullName
            };

            var returnItem = await _services.ResourceWebRepository.SetResourceContactInfo(resourceItem);

            dialog.Hide();

            // If creation returns null, nothing is assigned and no error is shown.
            if (returnItem == null)
            {
                return;
            }
            _selectedResourceItemViewModel = GetResourceModelFromContactInfo(returnItem);

            //mimic screen switch so all work is performed later on selectedAssetViewModel
            AssignResourcePageCommand.Execute(null);
        }

        /// <summary>
        /// A null contact gives a null item, and GetDataFromServerAsync would add that null to the
        /// list.
        /// </summary>
        private ResourceItemViewModel GetResourceModelFromContactInfo(ResourceContactInfo contactInfo)
        {
            if (contactInfo == null)
            {
                return null;
            }

            return new ResourceItemViewModel(Services)
            {
                ResourceID = contactInfo.ResourceID,
                Description = contactInfo.Description,
                Status = GetResourceStatus(contactInfo.ResourceWorkStatus),
                Image = GetImageFromContactInfo(contactInfo),
                EmailAddress = contactInfo.EmailAddress,
                PhoneNumber = contactInfo.PhoneNumber
            };
        }

        /// <summary>
        /// A null or empty picture falls back to the default avatar; otherwise the factory creates
        /// a new stream over the bytes each time the image is loaded.
        /// </summary>
        private ImageSource GetImageFromContactInfo(ResourceContactInfo contactInfo)
        {
            if (contactInfo.Picture == null || contactInfo.Picture.Length == 0)
            {
                return this.ResourceAvatar;
            }

            return ImageSource.FromStream(() => new System.IO.MemoryStream(contactInfo.Picture));
        }

        /// <summary>
        /// Order matters: cancel the old request and clear the list, show the loading state, fetch,
        /// then add results on the main thread.
        /// </summary>
        private async Task GetDataFromServerAsync(string filterText = "")
        {
            //cancel any other task that might be requesting from the server
            await CancelResourceLoading();
            ShowLoadingMessage();

            var resultList = await ResourceWebRepository.GetResourcesAsync(filterText);

            // A cancelled fetch returns without touching the list, leaving the loading state to
            // the newer load that caused the cancellation.
            if (resultList.IsCanceled)
            {
                return;
            }

            // This Select is deferred, so the items are built inside the main-thread callback, and
            // only if the results are not stale.
            var dataViewModels = resultList.Data.Select(GetResourceModelFromContactInfo);
            Device.BeginInvokeOnMainThread(() =>
            {
                //the result returned to late don't show it
                if (SearchBarText != null && filterText != SearchBarText)
                {
                    return;
                }

                foreach (var model in dataViewModels)
                {
                    ResourcesList.Add(model);
                }
                HideLoadingMessage();
            });
        }

        /// <summary>
        /// Wraps the limit request in a loading dialog and returns the repository's result
        /// unchanged, which may be null.
        /// </summary>
        private async Task<LimitResult> DidExceedUserAndResourcesLimitAsync()
        {
            var dialog = UserDialogsHelper.ShowLoading(_services.Dialogs, Strings.Loading, _appDialogServices);
            var result =await  _services.ResourceWebRepository.DidExceedUsersAndResourcesLimitAsync();
            dialog.Hide();
            return result;
        }
        /// <summary>
        /// Status values other than the four handled below map to the NA string.
        /// </summary>
        private string GetResourceStatus(WorkStatusEnum workstatus)
        {
            switch (workstatus)
            {
                case WorkStatusEnum.LoggedIn:
                    return Strings.LoggedIn;
                case WorkStatusEnum.LoggedOut:
                    return Strings.LoggedOut;
                case WorkStatusEnum.OffBreak:
                    return Strings.OffBreak;
                case WorkStatusEnum.OnBreak:
                    return Strings.OnBreak;
            }

            return Strings.NA;
        }

        private void ShowErrorAssigningResourceDialog()
        {
            const string message = "An error has occurred while assigning the resource!";
            const string title = "Error";

            UserDialogsHelper.ShowAlert(_services.Dialogs, message, title, Strings.Ok, _appDialogServices);
        }

        private void ShowErrorAssigningResourceOnTripDialog()
        {
            const string title = "Error";

            UserDialogsHelper.ShowAlert(_services.Dialogs, Strings.AssetResourceOnTrip, title, Strings.Ok, _appDialogServices);
        }
        #endregion

        #region private Methods
        /// <summary>
        /// Restores the unselected colors on the previously stored item before applying the
        /// selected colors to the new one.
        /// </summary>
        private void UpdateSelectedResourceBackground(ResourceItemViewModel item)
        {
            if(_selectedResourceItemViewModel != null)
            {
                _selectedResourceItemViewModel.ItemBackground = _selectedResourceItemViewModel.NotSelectedResourceListItemBackgroundColor;
                _selectedResourceItemViewModel.DescTextColor = _selectedResourceItemViewModel.NotSelectedResourceListItemDescriptionTextColor;
                _selectedResourceItemViewModel.StatusTextColor = _selectedResourceItemViewModel.NotSelectedResourceListItemStatusTextColor;
            }

            if (item != null)
            {
                _selectedResourceItemViewModel = item;
                _selectedResourceItemViewModel.ItemBackground = _selectedResourceItemViewModel.SelectedResourceListItemBackgroundColor;
                _selectedResourceItemViewModel.DescTextColor = _selectedResourceItemViewModel.SelectedResourceListItemDescriptionTextColor;
                _selectedResourceItemViewModel.StatusTextColor = _selectedResourceItemViewModel.SelectedResourceListItemStatusTextColor;
            }
        }

        private void ShowLoadingMessage()
        {
            IsLoadingMessageVisible = true;
            IsSpinnerVisible = true;
            IsListVisible = false;
            LoadingDataMessage = _services.Strings.LoadingData;
        }

        /// <summary>
        /// The message and list visibility depend on whether the list has items: an empty list
        /// shows the no-resources text, a non-empty one shows the list.
        /// </summary>
        private void HideLoadingMessage()
        {
            IsLoadingMessageVisible = !ResourcesList.Any();
            IsSpinnerVisible = false;
            IsListVisible = ResourcesList.Any();
            LoadingDataMessage = ResourcesList.Any() ? _services.Strings.LoadingData : _services.Strings.NoResourcesMsg;
        }
        /// <summary>
        /// Hides the spinner, cancels the in-flight HTTP request, then waits until the main-thread
        /// clear has completed.
        /// </summary>
        private async Task CancelResourceLoading()
        {
            HideLoadingMessage();
            ResourceWebRepository.CancelSellaNiaHttpClientRequest();
            await ClearList();
        }

        /// <summary>
        /// The TaskCompletionSource lets callers await the main-thread Clear, so new results cannot
        /// be added before the old ones are removed; the result is always true.
        /// </summary>
        private async Task<bool> ClearList()
        {
            var tcs = new TaskCompletionSource<bool>();
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                ResourcesList?.Clear();
                tcs.TrySetResult(true);
            });

            return await tcs.Task;
        }
        #endregion
    }
}

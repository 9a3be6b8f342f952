/*
 * Builds the side menu's entries and keeps the highlighted entry in step with navigation and app
 * state. The constructor creates the four navigation commands, resets the selection to tracking,
 * loads the user email and builds the list. It then rebuilds the list whenever three common-state
 * streams fire or the user signs in. Each command records its label as the selected text, rebuilds
 * the list so the highlight moves, then swaps the root page and hides the master page. The
 * selection is held only as label text in `_selectedMenuItemText`, and `Dispose` (run on
 * deactivation) ends the three stream subscriptions.
 */
using SellaNia.Localization;
using SellaNia.Models;
using SellaNia.Repositories;
using SellaNia.Services;
using SellaNia.Services.Navigation;
using SellaNia.Settings;
using SellaNia.StateServices;
using SellaNia.ViewModels.Infrastructure;
using ZentaTro.SellaNia.API.Contracts;
using ZENLANIX.Auth.Settings;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    public class MenuViewModel : CoreViewModel, IDisposable
    {
        private readonly IRedirectPageWebRepo _redirectWebRep;
        private readonly ICoreServices _services;
        private readonly IAppSettings _appSettings;
        private readonly ICommonStateService _commonStateService;
        private readonly IDefaultSettings _fcAuthUserSettings;

        /// <summary>
        /// Subscription handles are kept so `Dispose` can end them.
        /// </summary>
        private IDisposable _sub;
        private IDisposable _subMenuState;
        private IDisposable _passwordChangedMenuState;

        /// <summary>
        /// Holds the localized label of the current entry, and `ApplySelectedMenuItemStyle` matches
        /// it against each item's `Text`.
        /// </summary>
        private string _selectedMenuItemText { get; set; }
        private RedirectResult _redirectResult { get; set; }
        [Reactive] public bool ShowTaltarioLogo { get; set; }
        [Reactive] public bool ShowNormalLogo { get; set; }
        public string MenuPageTitle { get; set; }
        [Reactive] public string UserEmail { get; set; }
        public ImageSource UserProfileImageSource { get; set; }

        [Reactive] public List<Models.SellaNiaMenuItem> MenuItemList { get; set; }
        public ICommand TrackingMenuCommand { get; set; }
        public ICommand HelpMenuCommand { get; set; }
        public ICommand SettingsMenuCommand { get; set; }
        public ICommand DashboardMenuCommand { get; set; }

        public MenuViewModel(
            ICoreServices services,
            IRedirectPageWebRepo redirectWebRep,
            IAppSettings appSettings,
            ICommonStateService commonStateService,
            IDefaultSettings fcAuthUserSettings) : base(services)
        {
            MenuPageTitle = Strings.Menu;
            _redirectWebRep = redirectWebRep;
            _services = services;
            _appSettings = appSettings;
            _commonStateService = commonStateService;
            _fcAuthUserSettings = fcAuthUserSettings;

            // Commands must exist before the list is built, because each menu item copies the
            // command reference when it is created; building first would leave items with null
            // commands.
            this.LoadMenuCommands(services);
            // `ReloadMenu` sets the selected text to tracking, which `LoadMenuItemList` then needs
            // for its comparison.
            this.ReloadMenu();
            this.LoadMenuItemList();

            // A rebuild here keeps the current selection text unchanged.
            _sub = commonStateService.WhenDidSetAllCcms.Subscribe(x =>
            {
                this.LoadMenuItemList();
            });

            // The stream's value is the title of the entry to highlight after the list is rebuilt.
            _subMenuState = commonStateService.WhenDidDashboardLoadFails.Subscribe(menuItemtitle =>
            {
                this._selectedMenuItemText = menuItemtitle;
                this.LoadMenuItemList();
            });

            _passwordChangedMenuState = commonStateService.WhenDidUserChangedPassword.Subscribe(menuItemtitle =>
            {
                this._selectedMenuItemText = menuItemtitle;
                this.LoadMenuItemList();
            });

            // Signing in resets the selection to tracking and refreshes the email before the list
            // is rebuilt.
            Services.User.SignedIn += (sender, e) =>
            {
                ReloadMenu();
                LoadMenuItemList();
            };
        }

        /// <summary>
        /// For each item, marks it selected when its text equals the stored selection, and gives a
        /// border only to the tracking item, whatever is selected.
        /// </summary>
        private void ApplySelectedMenuItemStyle()
        {
            foreach (var item in MenuItemList)
            {
                var flag = _selectedMenuItemText.Equals(item.Text);
                item.ShowItemSelected(flag);

                var isTracking = item.Text.Equals(Strings.Tracking);
                item.ShowBorder(isTracking);
            }
        }

        private void LoadMenuCommands(ICoreServices services)
        {
            var dialogs = services.Dialogs;
            var viewModelNavigator = services.ViewModelNavigator;
            var authManager = services.AuthManager;
            var user = services.User;

            // The two logo flags are always opposite and are computed once here, not when the
            // domain later changes.
            this.ShowTaltarioLogo = IsTaltarioTheme();
            this.ShowNormalLogo = !ShowTaltarioLogo;


            // Unlike the other three commands, tracking hides the master page before the Android
            // delay and the root swap.
            TrackingMenuCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                this._selectedMenuItemText = Strings.Tracking;
                LoadMenuItemList();

                viewModelNavigator.HideMasterPage();
                // On Android the root swap waits 400 ms; other platforms switch at once.
                if (Device.RuntimePlatform == Device.Android)
                {
                    await Task.Delay(400);
                }

                viewModelNavigator.SetRoot<TrackingMapViewModel>();
            });

            DashboardMenuCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                _selectedMenuItemText = Strings.DashboardTitle;
                LoadMenuItemList();

                if (Device.RuntimePlatform == Device.Android)
                {
                    await Task.Delay(400);
                }

                viewModelNavigator.SetRoot<DashboardViewModel>();
                viewModelNavigator.HideMasterPage();
            });

            SettingsMenuCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                this._selectedMenuItemText = Strings.Settings;
                LoadMenuItemList();

                if (Device.RuntimePlatform == Device.Android)
                {
                    await Task.Delay(400);
                }

                viewModelNavigator.SetRoot<SettingsViewModel>();
                viewModelNavigator.HideMasterPage();
            });

            HelpMenuCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                this._selectedMenuItemText = Strings.Help;
                LoadMenuItemList();

                if (Device.RuntimePlatform == Device.Android)
                {
                    await Task.Delay(400);
                }

                viewModelNavigator.SetRoot<HelpViewModel>();
                viewModelNavigator.HideMasterPage();
            });
        }

        /// <summary>
        /// Deactivation ends the stream subscriptions, so later state events no longer rebuild this
        /// menu.
        /// </summary>
        public override void OnDeactivated()
        {
            base.OnDeactivated();
            this.Dispose();
        }

        public void ReloadMenu()
        {
            this._selectedMenuItemText = Strings.Tracking;

            // The profile image is always the theme's default file, not a per-user picture.
            UserProfileImageSource = ImageSource.FromFile(Theme.DefaultUserProfileFileName);

            var userSettings = UserSettings;
            // A missing user-settings object leaves the email null.
            UserEmail = userSettings?.Email;
        }

        /// <summary>
        /// A new list instance replaces the old one each time, so the Reactive property raises a
        /// change and the bound view rebuilds. Order is tracking, then dashboard only when the user
        /// has access, then settings, then help.
        /// </summary>
        public void LoadMenuItemList()
        {
            var menuItemList = new List<SellaNiaMenuItem>();
            
            var local = Strings;

            var trackingMenu = new SellaNiaMenuItem(this.Theme)
            {
                Text = local.Tracking,
                Icon = ImageSource.FromFile(Theme.TrackingFileName) as FileImageSource,
                Command = this.TrackingMenuCommand
            };
            menuItemList.Add(trackingMenu);

            // Example: without dashboard access the list has three items (tracking, settings,
            // help) instead of four.
            if (_appSettings.HasAccessToDashboard)
            {
                var dashboardMenu = new SellaNiaMenuItem(this.Theme)
                {
                    Text = local.DashboardTitle,
                    Icon = ImageSource.FromFile(Theme.DashboardFileName) as FileImageSource,
                    Command = this.DashboardMenuCommand
                };
                menuItemList.Add(dashboardMenu);
            }

            var settingsMenu = new SellaNiaMenuItem(this.Theme)
            {
                Text = local.Settings,
                Icon = ImageSource.FromFile(Theme.SettingsFileName) as FileImageSource,
                Command = this.SettingsMenuCommand
            };
            menuItemList.Add(settingsMenu);

            var helpMenu = new SellaNiaMenuItem(this.Theme)
            {
                Text = local.Help,
                Icon = ImageSource.FromFile(Theme.HelpFileName) as FileImageSource,
                Command = this.HelpMenuCommand
            };
            menuItemList.Add(helpMenu);

            // The new list is assigned before styling; styling changes the items inside it, which
            // the view already holds.
            this.MenuItemList = menuItemList;

            ApplySelectedMenuItemStyle();
        }

        public void OnMenuItemSelected(SellaNiaMenuItem e)
        {
            // A null item or an item without a command is ignored; the command runs with a null
            // parameter.
            if (e?.Command != null)
            {
                e.Command.Execute(null);
            }
        }

        private bool IsTaltarioTheme()
        {
            // Example: a last domain of "MyTaltarioDomain" gives an index of 2, so the result is
            // true. A null settings object or domain makes the lifted comparison false.
            return _fcAuthUserSettings?.LastDomain?.IndexOf("taltario", StringComparison.OrdinalIgnoreCase) > -1;
        }

        public void Dispose()
        {
            _sub?.Dispose();
            _subMenuState?.Dispose();
            _passwordChangedMenuState?.Dispose();
        }
    }
}

/*
 * Shows the confirmation page after a device is connected and marks the demo as displayed. Repeat
 * goes back two pages. Done either makes the tracking map the root page during sign-up, or returns
 * to the devices list.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using ReactiveUI;
using Xamarin.Forms;
using SellaNia.Localization;
using SellaNia.Services;
using SellaNia.Settings;
using SellaNia.Utils;
using SellaNia.Utils.Constants;
using NavigationUtils = SellaNia.Utils.NavigationUtils;
using SellaNia.ViewModels.Infrastructure;

namespace SellaNia.ViewModels
{
    public class DeviceConnectedViewModel : CoreViewModel
    {
        private const string HeaderFileName = "ic_tutorialdone";

        private readonly ICoreServices _services;
        private bool _isOnSignUp;

        public ImageSource HeaderImageSource => ImageSource.FromFile(HeaderFileName);

        public ICommand RepeatCommand { get; set; }
        public ICommand DoneCommand { get; set; }

        public DeviceConnectedViewModel(ICoreServices services,
            IUserSettings settings)
            : base(services)
        {
            _services = services;

            // The demo flag is set as soon as the view model is constructed, before any command
            // runs.
            settings.WasDemoDisplayed = true;

            RepeatCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // Pops two pages, one awaited pop at a time.
                await Pop(2);
            });

            DoneCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // The flag stays false unless Init is called with true before Done runs.
                if (_isOnSignUp)
                {
                    services.ViewModelNavigator.SetRoot<TrackingMapViewModel>(null, true);
                }
                else
                {
                    await _services.ViewModelNavigator.PopAllUntil(
                        NavigationUtils.NavigationPageConstants.DevicesListPage);
                }
            });
        }

        private async Task Pop(int itemsInStack)
        {
            for (var i = 0; i < itemsInStack; i++)
            {
                await _services.ViewModelNavigator.Pop();
            }
        }

        /// <summary>
        /// Called with navigation data to choose where Done leads.
        /// </summary>
        public void Init(bool isOnSignUp)
        {
            _isOnSignUp = isOnSignUp;
        }
    }
}

/*
 * Lists the user's devices and opens their details or the add-device page. GetDevicesList loads in
 * the background: it fetches the devices, requests asset details for each one to get its title,
 * builds a new collection and assigns it on the main thread. Adding a device is blocked once the
 * list holds five or more entries.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ZentaTro.SellaNia.API.Contracts;
using SellaNia.Localization;
using SellaNia.Repositories;
using SellaNia.Models;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.Services;
using SellaNia.ViewModels.Infrastructure;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    public class DevicesListViewModel : CoreViewModel
    {
        [Reactive] public ObservableCollection<DeviceItemViewModel> DevicesList { get; set; }
        public ImageSource DeviceIcon => ImageSource.FromFile("ic_device_defaul_image");
        public ImageSource AddNewDeviceIcon => ImageSource.FromFile("ic_add_white");
        public ICommand AddDeviceCommand { get; set; }
        private ICoreServices _services { get; set; }
        private AppDialogServices _appDialogServices { get; set; }

        public DevicesListViewModel(ICoreServices services, AppDialogServices appDialogServices) : base(services)
        {
            _services = services; 
            _appDialogServices = appDialogServices;
            AddDeviceCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // With five or more devices an alert is shown instead of navigating; while the
                // list is still null the check is false, so navigation proceeds.
                if (DevicesList?.Count >= 5)
                {
                    UserDialogsHelper.ShowAlert(services.Dialogs, Strings.DevicesLimitMsg, _appDialogServices);
                    return;
                }
                await this.Services.ViewModelNavigator.Push<AddDeviceViewModel>(null, true);
            });
        }
        
        public void ShowDeviceDetails(DeviceItemViewModel viewModel)
        {
            // Passes the selected row's values to DeviceDetailsViewModel.Init through
            // DeviceDetailsNavArgs.
            _services.ViewModelNavigator.Push<DeviceDetailsViewModel>(new DeviceDetailsNavArgs
            {
                AssetTitle = viewModel.AssetTitle,
                DeviceId = viewModel.DeviceId,
                DeviceImage = viewModel.DeviceImage
            }, true);
        }
       
        public void GetDevicesList()
        {
            // Starts the load on a worker thread and returns without waiting for it.
            Task.Run(() => GetDataFromServerAsync());
        }

        private async Task GetDataFromServerAsync()
        {
            // The using block disposes the loading dialog when the block ends, including when an
            // exception leaves it.
            using (UserDialogsHelper.ShowLoading(_services.Dialogs, Strings.Loading, _appDialogServices))
            {
                var response = await _services.ProvisioningWebRepository
                    .GetDevicesAsync();

                // A new collection is filled in the background and then swapped in on the
                // main thread.
                var devices = new ObservableCollection<DeviceItemViewModel>();

                foreach (var device in response)
                {
                    // Asset details are requested one device at a time, so the loading time grows
                    // with the number of devices.
                    AssetDto assetBasic = await _services.AssetDetailWebRepository.GetAssetDetailByDeviceId(device.DeviceId);

                    // A missing asset or a null description gives the row an empty title; every
                    // row uses the default device icon.
                    devices.Add(new DeviceItemViewModel(Services)
                    {
                        DeviceId = device.DeviceId,
                        AssetTitle = assetBasic?.Description == null ? string.Empty : assetBasic.Description,
                        DeviceImage = DeviceIcon
                    });
                }

                Device.BeginInvokeOnMainThread(() => DevicesList = devices);
            }
        }
    }
}

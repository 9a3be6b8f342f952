/*
 * Shows one device, using a title, id and image passed in through Init. The delete command asks
 * for confirmation, shows a loading dialog while the repository deletes the device by DeviceId,
 * then hides the dialog. On success it navigates back one page; on failure it shows an error and
 * stays on the page.
 */
using System.Windows.Input;
using SellaNia.Localization;
using SellaNia.Models;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.Services;
using SellaNia.ViewModels.Infrastructure;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    public class DeviceDetailsViewModel : CoreViewModel
    {
        private readonly ICoreServices _services;
        private readonly AppDialogServices _appDialogServices;
        [Reactive] public string DeviceId { get; set; }
        [Reactive] public string AssetTitle { get; set; }
        [Reactive] public ImageSource DeviceImage { get; set; }
        public ImageSource DeleteDeviceIcon => ImageSource.FromFile("ic_delete_white");
        public ICommand DeleteDevicePageCommand { get; set; }

        public DeviceDetailsViewModel(ICoreServices services, AppDialogServices appDialogServices)
            : base(services)
        {
            _services = services;
            _appDialogServices = appDialogServices;
            SetupCommands();
        }

        private void SetupCommands()
        {
            DeleteDevicePageCommand = ReactiveCommand.Create(async () =>
            {
                // Nothing is deleted unless the user confirms the dialog.
                var result = await _services.UIAlertService.ShowDiscardDialogAsync(Strings.RemoveDeviceTitle, Strings.RemoveDeviceMsg);

                if (result)
                {
                    // The loading dialog is hidden only after the delete request returns.
                    var dialog = UserDialogsHelper.ShowLoading(_services.Dialogs, _services.Strings.Deleting,
                        _appDialogServices);

                    var response = await _services.ProvisioningWebRepository
                        .DeleteDeviceAsync(DeviceId);

                    dialog.Hide();

                    // A null response is treated as a failed delete: the page stays open and an
                    // error dialog is shown.
                    if (response == null)
                    {
                        _services.UIAlertService.ShowErrorRemoveDeviceDialog();
                    }
                    else
                    {
                        // On success, popping returns to the previous page.
                        await _services.ViewModelNavigator.Pop();
                    }
                }
            });
        }

        /// <summary>
        /// Supports client's navigation data
        /// </summary>
        /// <param name="args"><see cref="DeviceDetailsNavArgs"/></param>
        public void Init(DeviceDetailsNavArgs args)
        {
            // Copies the navigation arguments into the reactive properties that the page binds to.
            AssetTitle = args.AssetTitle;
            DeviceId = args.DeviceId;
            DeviceImage = args.DeviceImage;

        }
    }
}

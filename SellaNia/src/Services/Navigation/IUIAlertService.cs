using System.Threading.Tasks;

namespace SellaNia.Services.Navigation
{
    /// <summary>
    /// The app's recurring alerts and confirmations, in the current language. Implemented by the
    /// UI assembly's UIAlertServiceImpl.
    /// </summary>
    public interface IUIAlertService
    {
        void ShowPoiLimitAlert();

        void ShowAddPoiError();

        void ShowUsersResourcesLimitAlert();

        Task ShowRedirectErrorAlertAsync();

        void ShowErrorRemoveResourceDialog();

        /// <summary>True when the user confirms assigning a resource to an asset that is on a trip.</summary>
        Task<bool> ShowAssetonTripResourceConfirmDialog(string dialogTitle, string dialogMessage);

        void ShowErrorRemoveDeviceDialog();

        void ShowDeviceAlreadyExist();

        /// <summary>True when the user chooses to discard.</summary>
        Task<bool> ShowDiscardDialogAsync(string message);

        /// <summary>True when the user chooses to discard.</summary>
        Task<bool> ShowDiscardDialogAsync(string title, string message);

        /// <summary>Shows a server's message; with isInternalServerError, the app's own server-error text instead.</summary>
        void ShowPersonalizedAlert(string message, bool isInternalServerError);
    }
}

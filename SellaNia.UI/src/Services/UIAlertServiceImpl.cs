/*
 * Shows the app's localized alerts and confirmation dialogs. Each method takes its message, title
 * and button texts from _strings and passes them, with _dialogs and _appDialogServices, to one
 * UserDialogsHelper call. The three injected dependencies are the only state. Alerts with an OK
 * button pass string.Empty as the title when no title text is set. Confirmations build a
 * ConfirmConfig with Continue and Cancel and return the helper's bool result.
 */
using Acr.UserDialogs;
using SellaNia.Localization;
using SellaNia.Services.Navigation;
using SellaNia.Utils.UtilsHelpers;
using System.Threading.Tasks;

namespace SellaNia.UI.Services
{
    public class UIAlertServiceImpl : IUIAlertService
    {
        private readonly IUserDialogs _dialogs;
        private readonly ISellaNiaStrings _strings;
        private readonly AppDialogServices _appDialogServices;

        /// <summary>
        /// The constructor stores the arguments without null checks, so a null dependency only
        /// shows up when a dialog method first uses it.
        /// </summary>
        public UIAlertServiceImpl(IUserDialogs dialogs, ISellaNiaStrings strings, AppDialogServices appDialogServices)
        {
            _dialogs = dialogs;
            _strings = strings;
            _appDialogServices = appDialogServices;
        }

        public void ShowPoiLimitAlert()
        {
            UserDialogsHelper.ShowAlert(_dialogs, _strings.PoiLimitMsg, _strings.PoiLimitTitle, _strings.Ok, _appDialogServices);
        }

        public void ShowAddPoiError()
        {
            // This alert and the other error alerts that pass string.Empty show only a message and
            // the OK button, with no localized title.
            UserDialogsHelper.ShowAlert(_dialogs, _strings.AddPoiErrorMsg, string.Empty, _strings.Ok, _appDialogServices);
        }

        public void ShowUsersResourcesLimitAlert()
        {
            UserDialogsHelper.ShowAlert(_dialogs, _strings.UsersResourcesLimitMsg, _strings.UsersResourcesLimitTitle, _strings.Ok, _appDialogServices);
        }

        public async Task ShowRedirectErrorAlertAsync()
        {
            // Unlike the void alerts, this returns the helper's task, so a caller can await the
            // alert before going on.
            await UserDialogsHelper.ShowAlertAsync(_dialogs, _strings.RedirectPageErrorMsg, string.Empty, _strings.Ok, _appDialogServices);
        }

        public void ShowDevicesLimitAlert()
        {
            UserDialogsHelper.ShowAlert(_dialogs, _strings.MaxDeviceReachedMessage, _strings.MaxDeviceReachedTitle, _strings.Ok, _appDialogServices);
        }

        public void ShowErrorRemoveResourceDialog()
        {
            UserDialogsHelper.ShowAlert(_dialogs, _strings.UnAssignResErrorMsg, string.Empty, _strings.Ok, _appDialogServices);
        }

        /// <summary>
        /// The caller gives the title and message text, while the buttons stay localized as
        /// Continue and Cancel.
        /// </summary>
        public async Task<bool> ShowAssetonTripResourceConfirmDialog(string dialogTitle, string dialogMessage)
        {
            return await UserDialogsHelper.ShowConfirmAsync(_dialogs, new ConfirmConfig()
            {
                Message = dialogMessage,
                OkText = _strings.Continue,
                CancelText = _strings.Cancel,
                Title = dialogTitle
            }, _appDialogServices);
        }

        public void ShowErrorRemoveDeviceDialog()
        {
            UserDialogsHelper.ShowAlert(_dialogs, _strings.RemoveDeviceErrorMsg, string.Empty, _strings.Ok, _appDialogServices);
        }

        public void ShowDeviceAlreadyExist()
        {
            UserDialogsHelper.ShowAlert(_dialogs, _strings.DeviceAlreadyExistMsg, string.Empty, _strings.Ok, _appDialogServices);
        }

        public void ShowErrorAssigningResourceDialog()
        {
            UserDialogsHelper.ShowAlert(_dialogs, _strings.ErrorAssigningResourceMsg, string.Empty, _strings.Ok, _appDialogServices);
        }

        /// <summary>
        /// This overload never sets Title, so the ConfirmConfig default is used. The two-argument
        /// overload below sets the caller's title.
        /// </summary>
        public async Task<bool> ShowDiscardDialogAsync(string message)
        {
            return await UserDialogsHelper.ShowConfirmAsync(_dialogs, new ConfirmConfig()
            {
                Message = message,
                OkText = _strings.Continue,
                CancelText = _strings.Cancel
            }, _appDialogServices);
        }

        public async Task<bool> ShowDiscardDialogAsync(string title, string message)
        {
            return await UserDialogsHelper.ShowConfirmAsync(_dialogs, new ConfirmConfig()
            {
                Title = title,
                Message = message,
                OkText = _strings.Continue,
                CancelText = _strings.Cancel
            }, _appDialogServices);
        }

        /// <summary>
        /// When isInternalServerError is true, message is ignored: ("Timeout", true) shows the
        /// localized InternalServerError text and ("Timeout", false) shows "Timeout". Both cases
        /// show no title.
        /// </summary>
        public void ShowPersonalizedAlert(string message, bool isInternalServerError)
        {
            if (isInternalServerError)
            {
                UserDialogsHelper.ShowAlert(_dialogs, _strings.InternalServerError, string.Empty, _strings.Ok, _appDialogServices);
            }
            else
            {
                UserDialogsHelper.ShowAlert(_dialogs, message, string.Empty, _strings.Ok, _appDialogServices);
            }
        }
    }
}

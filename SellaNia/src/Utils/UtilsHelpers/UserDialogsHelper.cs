/*
 * Extension wrappers over Acr.UserDialogs that first record an App Center event for every dialog
 * request, then skip the dialog when AppSettings reports the app is in the background. Each
 * skipped call returns a neutral result instead: a completed task for async alerts, null for
 * loading and alert handles, and false for confirmations. Callers must therefore accept null
 * handles and treat a background confirm as declined, and services must carry both AppCenter and
 * AppSettings.
 */
using Acr.UserDialogs;
using SellaNia.Services.AppCenter;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SellaNia.Utils.UtilsHelpers
{
    /// <summary>
    /// Dialog wrappers that log each request and suppress the dialog while the app is in the
    /// background.
    /// </summary>
    public static class UserDialogsHelper
    {
        public static Task ShowAlertAsync(this IUserDialogs dialog, string alertText, AppDialogServices services)
        {
            // Logged before the background check, so suppressed dialogs are recorded as well.
            LogShowDialog(services.AppCenter, services.AppSettings.IsAppInBackground);

            if (services.AppSettings.IsAppInBackground)
                return Task.CompletedTask;

            return dialog.AlertAsync(alertText);
        }

        /// <summary>
        /// A null return means no progress dialog exists, so callers must check for null before
        /// hiding or disposing it.
        /// </summary>
        public static IProgressDialog ShowLoading(this IUserDialogs dialog, string loadingText, AppDialogServices services)
        {
            LogShowDialog(services.AppCenter, services.AppSettings.IsAppInBackground);

            if (services.AppSettings.IsAppInBackground)
                return null;

            return dialog.Loading(loadingText);
        }

        public static Task ShowAlertAsync(this IUserDialogs dialog, string alertText, string titleText, string buttonText, AppDialogServices services)
        {
            LogShowDialog(services.AppCenter, services.AppSettings.IsAppInBackground);

            if (services.AppSettings.IsAppInBackground)
                return Task.CompletedTask;

            return dialog.AlertAsync(alertText, titleText, buttonText);
        }

        /// <summary>
        /// Returns null in the background. Otherwise the IDisposable from the library's Alert is
        /// passed through unchanged.
        /// </summary>
        public static IDisposable ShowAlert(this IUserDialogs dialog, string alertText, AppDialogServices services)
        {
            LogShowDialog(services.AppCenter, services.AppSettings.IsAppInBackground);

            if (services.AppSettings.IsAppInBackground)
                return null;

            return dialog.Alert(alertText);
        }

        public static IDisposable ShowAlert(this IUserDialogs dialog, string alertText, string titleText, string buttonText, AppDialogServices services)
        {
            LogShowDialog(services.AppCenter, services.AppSettings.IsAppInBackground);

            if (services.AppSettings.IsAppInBackground)
                return null;

            return dialog.Alert(alertText, titleText, buttonText);
        }

        public static IDisposable ShowAlert(this IUserDialogs dialog, AlertConfig alertConfig , AppDialogServices services)
        {
            LogShowDialog(services.AppCenter, services.AppSettings.IsAppInBackground);

            if (services.AppSettings.IsAppInBackground)
                return null;

            return dialog.Alert(alertConfig);
        }

        /// <summary>
        /// In the background the result is false with no user input, the same value a tap on noText
        /// gives. Callers therefore cannot tell a skipped dialog from a refusal.
        /// </summary>
        public static Task<bool> ShowConfirmAsync(this IUserDialogs dialog, string alertText, string titleText, string okText, string noText, AppDialogServices services)
        {
            LogShowDialog(services.AppCenter, services.AppSettings.IsAppInBackground);

            if (services.AppSettings.IsAppInBackground)
                return Task.FromResult(false);

            return dialog.ConfirmAsync(alertText, titleText, okText, noText);
        }

        public static Task<bool> ShowConfirmAsync(this IUserDialogs dialog, ConfirmConfig config, AppDialogServices services)
        {
            LogShowDialog(services.AppCenter, services.AppSettings.IsAppInBackground);

            if (services.AppSettings.IsAppInBackground)
                return Task.FromResult(false);

            return dialog.ConfirmAsync(config);
        }

        /// <summary>
        /// The event carries the full stack trace, which identifies the caller that asked for the
        /// dialog.
        /// </summary>
        private static void LogShowDialog(IAppCenter appCenter, bool isInBackground)
        {
            // The property dictionary holds strings only, so the flag is stored as YES or NO.
            var isInBackgroundStr = isInBackground ? "YES" : "NO";
            var properties = new Dictionary<string, string>
            {
                { "IsInBackground", isInBackgroundStr },
                { "StackTrace", Environment.StackTrace }
            };

            // The event name is the same for every wrapper. The stack trace is captured here, so
            // it includes this helper's own frame and the wrapper frame before the actual caller.
            appCenter.TrackEvent(nameof(LogShowDialog), properties);
        }
    }
}

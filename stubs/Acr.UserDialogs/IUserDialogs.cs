// Stand-in for Acr.UserDialogs' IUserDialogs: the dialogs the app asks for (alerts, confirms,
// prompts, action sheets, toasts, loading indicators). Only the members the app calls.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);

        IDisposable Alert(AlertConfig config);

        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);

        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);

        Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null);

        IDisposable ActionSheet(ActionSheetConfig config);

        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true);

        IDisposable Toast(string title, TimeSpan? dismissTimer = null);

        IDisposable Toast(ToastConfig config);
    }

    public interface IProgressDialog : IDisposable
    {
        void Hide();
    }
}

// Stand-in for Acr.UserDialogs' platform implementation: records each dialog asked for in Shown,
// answers at once, and lets a test or the host set how the next confirm, prompt or action sheet is
// answered, as the user would. Alerts close with OK; anything given no answer is cancelled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    /// <summary>One dialog that was asked for: its kind (Alert, Confirm, Prompt, ActionSheet, Toast, Loading) and message.</summary>
    public class ShownDialog
    {
        public ShownDialog(string kind, string message)
        {
            Kind = kind;
            Message = message;
        }

        public string Kind { get; }
        public string Message { get; }
    }

    public class RecordedUserDialogs : IUserDialogs
    {
        readonly object _locker = new object();
        readonly List<ShownDialog> _shown = new List<ShownDialog>();
        readonly Queue<bool> _confirmAnswers = new Queue<bool>();
        readonly Queue<string> _promptAnswers = new Queue<string>();
        readonly Queue<string> _actionSheetAnswers = new Queue<string>();

        /// <summary>Every dialog asked for so far, oldest first.</summary>
        public IReadOnlyList<ShownDialog> Shown
        {
            get { lock (_locker) return _shown.ToList(); }
        }

        /// <summary>The next confirm is answered with OK (true) or Cancel (false).</summary>
        public void AnswerNextConfirm(bool ok) { lock (_locker) _confirmAnswers.Enqueue(ok); }

        /// <summary>The next prompt is answered with this text and OK; null cancels it.</summary>
        public void AnswerNextPrompt(string text) { lock (_locker) _promptAnswers.Enqueue(text); }

        /// <summary>The next action sheet is answered by tapping the option with this text; null cancels it.</summary>
        public void AnswerNextActionSheet(string optionText) { lock (_locker) _actionSheetAnswers.Enqueue(optionText); }

        public IDisposable Alert(string message, string title = null, string okText = null)
            => Alert(new AlertConfig { Message = message });

        public IDisposable Alert(AlertConfig config)
        {
            Record("Alert", config.Message);
            config.OnAction?.Invoke();
            return new Closed();
        }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            Alert(message, title, okText);
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
            => ConfirmAsync(new ConfirmConfig { Message = message, Title = title, OkText = okText, CancelText = cancelText }, cancelToken);

        public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            Record("Confirm", config.Message);
            lock (_locker)
                return Task.FromResult(_confirmAnswers.Count > 0 && _confirmAnswers.Dequeue());
        }

        public Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null)
        {
            Record("Prompt", config.Message);
            string text;
            lock (_locker)
                text = _promptAnswers.Count > 0 ? _promptAnswers.Dequeue() : null;
            if (text == null)
                return Task.FromResult(new PromptResult(false, config.Text));

            var args = new PromptTextChangedArgs { Value = text };
            config.OnTextChanged?.Invoke(args);
            return Task.FromResult(new PromptResult(args.IsValid, args.IsValid ? text : config.Text));
        }

        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            Record("ActionSheet", string.Join("|", config.Options.Select(x => x.Text)));
            string answer;
            lock (_locker)
                answer = _actionSheetAnswers.Count > 0 ? _actionSheetAnswers.Dequeue() : null;
            var option = config.Options.FirstOrDefault(x => x.Text == answer) ?? config.Cancel;
            option?.Action?.Invoke();
            return new Closed();
        }

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true)
        {
            Record("Loading", title ?? ProgressDialogConfig.DefaultTitle);
            return new Closed();
        }

        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
            => Toast(new ToastConfig(title));

        public IDisposable Toast(ToastConfig config)
        {
            Record("Toast", config.Message);
            return new Closed();
        }

        void Record(string kind, string message)
        {
            lock (_locker)
                _shown.Add(new ShownDialog(kind, message));
        }

        class Closed : IProgressDialog
        {
            public void Hide()
            {
            }

            public void Dispose()
            {
            }
        }
    }
}

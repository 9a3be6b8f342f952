// Stand-in for Acr.UserDialogs' dialog configurations: what the app puts in each dialog.
using System;
using System.Collections.Generic;

namespace Acr.UserDialogs
{
    public class AlertConfig
    {
        public string Message { get; set; }
        /// <summary>Runs when the OK button closes the alert.</summary>
        public Action OnAction { get; set; }
    }

    public class ConfirmConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; }
        public string CancelText { get; set; }
    }

    public enum InputType
    {
        Default,
        Name
    }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Text { get; set; }
        public string Placeholder { get; set; }
        public string OkText { get; set; }
        public string CancelText { get; set; }
        public int? MaxLength { get; set; }
        public InputType InputType { get; set; }
        /// <summary>Called with each text the user types; setting IsValid false disables OK.</summary>
        public Action<PromptTextChangedArgs> OnTextChanged { get; set; }
    }

    public class PromptTextChangedArgs
    {
        public string Value { get; set; }
        public bool IsValid { get; set; } = true;
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string value)
        {
            Ok = ok;
            Value = value;
        }

        public bool Ok { get; }
        public string Value { get; }
    }

    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action)
        {
            Text = text;
            Action = action;
        }

        public string Text { get; }
        public Action Action { get; }
    }

    public class ActionSheetConfig
    {
        public string Title { get; set; }
        public IList<ActionSheetOption> Options { get; } = new List<ActionSheetOption>();
        public ActionSheetOption Cancel { get; set; }
        public bool UseBottomSheet { get; set; }

        public ActionSheetConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        /// <summary>
        /// The icon argument is dropped here, while Acr.UserDialogs keeps it on the cancel option
        /// it builds.
        /// </summary>
        public ActionSheetConfig SetCancel(string text = null, Action action = null, string icon = null)
        {
            Cancel = new ActionSheetOption(text ?? "Cancel", action);
            return this;
        }

        /// <summary>
        /// As with SetCancel, the icon is ignored in this stub, unlike Acr.UserDialogs, whose
        /// options carry it.
        /// </summary>
        public ActionSheetConfig Add(string text, Action action = null, string icon = null)
        {
            Options.Add(new ActionSheetOption(text, action));
            return this;
        }
    }

    /// <summary>
    /// SetDuration here discards the duration and returns the same config, whereas Acr.UserDialogs'
    /// ToastConfig stores it in its Duration.
    /// </summary>
    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; }

        /// <summary>How long the toast shows; nothing is shown here.</summary>
        public ToastConfig SetDuration(TimeSpan duration) => this;
    }

    public static class ProgressDialogConfig
    {
        /// <summary>The title a loading dialog shows when the caller gives none.</summary>
        public static string DefaultTitle { get; set; } = "Loading";
    }
}

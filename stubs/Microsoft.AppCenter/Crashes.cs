// Stand-in for Microsoft.AppCenter.Crashes (see AppCenter.cs): errors tracked by the app, and
// the process's unhandled exceptions once Crashes is started, are recorded in memory; a crash
// carries the attachments that GetErrorAttachments gives for it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
    public delegate IEnumerable<ErrorAttachmentLog> GetErrorAttachmentsCallback(ErrorReport report);

    public static class Crashes
    {
        static readonly List<TrackedError> Errors = new List<TrackedError>();

        /// <summary>Gives the attachments to send with a crash report.</summary>
        public static GetErrorAttachmentsCallback GetErrorAttachments { get; set; }

        /// <summary>The errors and crashes recorded since Crashes was started, oldest first.</summary>
        public static IReadOnlyList<TrackedError> TrackedErrors
        {
            get
            {
                lock (Errors)
                    return Errors.ToArray();
            }
        }

        /// <summary>Records a handled error when Crashes was started, else drops it.</summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            if (AppCenter.IsStarted(typeof(Crashes)))
                Record(new TrackedError(AppCenter.UserId, exception, properties == null ? null : new Dictionary<string, string>(properties), attachments, isCrash: false));
        }

        /// <summary>Called by AppCenter.Start: from now on an unhandled exception is recorded as a crash.</summary>
        internal static void OnStart()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
            {
                var attachments = GetErrorAttachments?.Invoke(new ErrorReport())?.ToArray() ?? new ErrorAttachmentLog[0];
                Record(new TrackedError(AppCenter.UserId, args.ExceptionObject as Exception, null, attachments, isCrash: true));
            };
        }

        static void Record(TrackedError error)
        {
            lock (Errors)
                Errors.Add(error);
        }
    }

    /// <summary>The crash report handed to GetErrorAttachments.</summary>
    public class ErrorReport
    {
        internal ErrorReport()
        {
        }
    }

    public class ErrorAttachmentLog
    {
        ErrorAttachmentLog(string text, string fileName)
        {
            Text = text;
            FileName = fileName;
        }

        public string Text { get; }
        public string FileName { get; }

        /// <summary>A text attachment under the given file name.</summary>
        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) => new ErrorAttachmentLog(text, fileName);
    }

    /// <summary>One recorded error: handled (TrackError) or a crash.</summary>
    public class TrackedError
    {
        internal TrackedError(string userId, Exception exception, IDictionary<string, string> properties, IReadOnlyList<ErrorAttachmentLog> attachments, bool isCrash)
        {
            UserId = userId;
            Exception = exception;
            Properties = properties;
            Attachments = attachments ?? new ErrorAttachmentLog[0];
            IsCrash = isCrash;
        }

        public string UserId { get; }
        public Exception Exception { get; }
        public IDictionary<string, string> Properties { get; }
        public IReadOnlyList<ErrorAttachmentLog> Attachments { get; }
        public bool IsCrash { get; }
    }
}

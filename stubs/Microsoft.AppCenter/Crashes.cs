// Stand-in for Microsoft.AppCenter.Crashes (see AppCenter.cs): errors are sent nowhere, and no
// crash report is made, so GetErrorAttachments is never asked.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public delegate IEnumerable<ErrorAttachmentLog> GetErrorAttachmentsCallback(ErrorReport report);

    public static class Crashes
    {
        /// <summary>Gives the attachments to send with a crash report.</summary>
        public static GetErrorAttachmentsCallback GetErrorAttachments { get; set; }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
        }
    }

    /// <summary>The crash report handed to GetErrorAttachments.</summary>
    public class ErrorReport
    {
    }

    public class ErrorAttachmentLog
    {
        /// <summary>A text attachment under the given file name.</summary>
        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) => new ErrorAttachmentLog();
    }
}

using System;
using System.Diagnostics;

namespace SellaNia.Utils.LoggerBase
{
    /// <summary>
    /// The repositories' log: debug lines, errors, and the time a step took.
    /// </summary>
    public interface IAppLoggerProxy
    {
        void QuickDebug(string message);

        void QuickError(Exception exception);

        /// <summary>
        /// Logs the message with the time the stopwatch has measured so far.
        /// </summary>
        void QuickProfiler(Stopwatch stopwatch, string message);
    }
}

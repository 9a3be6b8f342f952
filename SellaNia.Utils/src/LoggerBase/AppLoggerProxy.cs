using System;
using System.Diagnostics;

namespace SellaNia.Utils.LoggerBase
{
    /// <summary>
    /// Writes the log lines to the debug output (the platform log when a debugger or listener is
    /// attached), each with its level.
    /// </summary>
    public class AppLoggerProxy : IAppLoggerProxy
    {
        public void QuickDebug(string message) => Debug.WriteLine($"[DEBUG] {message}");

        public void QuickError(Exception exception) => Debug.WriteLine($"[ERROR] {exception}");

        public void QuickProfiler(Stopwatch stopwatch, string message) =>
            Debug.WriteLine($"[PROFILE] {message} ({stopwatch.ElapsedMilliseconds} ms)");
    }
}

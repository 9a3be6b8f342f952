/*
 * Provides a blank-string test and exception logging that goes through a static app-center hook.
 */
using System;
using System.Collections.Generic;

namespace SellaNia
{
    public static class Extensions
    {
        /// <summary>
        /// Must be assigned before LogException has any effect, because while it is null,
        /// exceptions are silently dropped.
        /// </summary>
        public static SellaNia.Services.AppCenter.IAppCenter AppCenter { get; set; }

        /// <summary>
        /// True for null, empty or whitespace-only strings, such as "  ".
        /// </summary>
        public static bool IsEmpty(this string @string)
        {
            return string.IsNullOrWhiteSpace(@string);
        }

        public static void LogException(this Exception exception, IDictionary<string, string> additionalInfo = null)
        {
            if (AppCenter != null)
                AppCenter.LogException(exception, additionalInfo);
        }
    }
}

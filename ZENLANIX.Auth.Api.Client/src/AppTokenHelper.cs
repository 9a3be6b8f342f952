using System;
using System.Globalization;

namespace ZENLANIX.Auth.Api.Client
{
    public static class AppTokenHelper
    {
        /// <summary>
        /// An application token starts with its expiry in Unix seconds and a dot
        /// ("1767225600.…"); it is expired from that second on. A token whose expiry cannot be read
        /// counts as expired, so it gets refreshed.
        /// </summary>
        public static bool IsTokenExpired(string applicationToken)
        {
            var dot = applicationToken.IndexOf('.');
            if (dot <= 0 || !long.TryParse(applicationToken.Substring(0, dot), NumberStyles.None, CultureInfo.InvariantCulture, out var expiry))
                return true;

            return DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= expiry;
        }
    }
}

// Stand-in for the Microsoft.AppCenter package (not served here): there is no App Center service
// to send to, so Start, the user id, Analytics' events and Crashes' errors go nowhere.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>Starts the given services (e.g. typeof(Analytics), typeof(Crashes)) under the app secret.</summary>
        public static void Start(string appSecret, params Type[] services)
        {
        }

        /// <summary>The id sent with every event and error afterwards.</summary>
        public static void SetUserId(string userId)
        {
        }
    }
}

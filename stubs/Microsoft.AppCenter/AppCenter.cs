// Stand-in for the Microsoft.AppCenter package (not served here): nothing is sent anywhere. Start
// notes which services run; Analytics and Crashes then record their events and errors in memory,
// each with the user id set at the time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly List<Type> Started = new List<Type>();

        /// <summary>The id set by SetUserId; it goes with every event and error recorded afterwards.</summary>
        internal static string UserId { get; private set; }

        /// <summary>Starts the given services (e.g. typeof(Analytics), typeof(Crashes)) under the app secret.</summary>
        public static void Start(string appSecret, params Type[] services)
        {
            lock (Started)
            {
                foreach (var service in services.Where(s => !Started.Contains(s)))
                {
                    Started.Add(service);
                    if (service == typeof(Crashes.Crashes))
                        Crashes.Crashes.OnStart();
                }
            }
        }

        public static void SetUserId(string userId) => UserId = userId;

        /// <summary>Whether Start has started the service; a service not started records nothing.</summary>
        internal static bool IsStarted(Type service)
        {
            lock (Started)
                return Started.Contains(service);
        }
    }
}

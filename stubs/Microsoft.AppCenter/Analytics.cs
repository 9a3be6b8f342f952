// Stand-in for Microsoft.AppCenter.Analytics (see AppCenter.cs): events are recorded in memory.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        static readonly List<TrackedEvent> Events = new List<TrackedEvent>();

        /// <summary>The events tracked since Analytics was started, oldest first.</summary>
        public static IReadOnlyList<TrackedEvent> TrackedEvents
        {
            get
            {
                lock (Events)
                    return Events.ToArray();
            }
        }

        /// <summary>Records the event when Analytics was started (as AppCenter.Start does), else drops it.</summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsStarted(typeof(Analytics)))
                return;
            lock (Events)
                Events.Add(new TrackedEvent(AppCenter.UserId, name, properties == null ? null : new Dictionary<string, string>(properties)));
        }
    }

    /// <summary>One recorded event.</summary>
    public class TrackedEvent
    {
        internal TrackedEvent(string userId, string name, IDictionary<string, string> properties)
        {
            UserId = userId;
            Name = name;
            Properties = properties;
        }

        public string UserId { get; }
        public string Name { get; }
        public IDictionary<string, string> Properties { get; }
    }
}

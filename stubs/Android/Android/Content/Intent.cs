// Stand-in for Mono.Android's Android.Content.Intent: which activity to start, with string extras.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    public class Intent
    {
        readonly Dictionary<string, string> _extras = new Dictionary<string, string>();

        public Intent(Context packageContext, Type type)
        {
            ActivityType = type;
        }

        /// <summary>The activity class the intent names.</summary>
        internal Type ActivityType { get; }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        /// <summary>The extra, or null when the intent has none by that name.</summary>
        public string GetStringExtra(string name) => _extras.TryGetValue(name, out var value) ? value : null;

        /// <summary>How the activity joins the task; the one task here takes every activity the same way.</summary>
        public Intent SetFlags(ActivityFlags flags) => this;
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000,
        NewTask = 0x10000000
    }
}

// Stand-in for Mono.Android's Android.OS.Looper: the main thread's message loop. The thread that
// prepares the main looper is the app's main (UI) thread; messages posted from any thread run on it,
// in order of their due time, while that thread runs the loop. Like Android's main thread it has a
// SynchronizationContext, so an await begun on it resumes on it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper
    {
        readonly object _lock = new object();
        readonly List<(DateTime Due, Action Action)> _messages = new List<(DateTime, Action)>();
        readonly Thread _thread;
        bool _quit;

        Looper(Thread thread)
        {
            _thread = thread;
        }

        /// <summary>The main thread's looper; null until PrepareMainLooper (or Forms.Init) ran.</summary>
        public static Looper MainLooper { get; private set; }

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        /// <summary>
        /// Makes the calling thread the main thread, as the process start does on Android; it may
        /// happen once.
        /// </summary>
        public static void PrepareMainLooper()
        {
            if (MainLooper != null)
                throw new InvalidOperationException("The main Looper has already been prepared.");
            MainLooper = new Looper(Thread.CurrentThread);
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(MainLooper));
        }

        public void Post(Action action) => PostDelayed(action, TimeSpan.Zero);

        /// <summary>Runs the action on this looper's thread once the delay has passed.</summary>
        internal void PostDelayed(Action action, TimeSpan delay)
        {
            lock (_lock)
            {
                var due = DateTime.UtcNow + delay;
                var index = _messages.FindIndex(x => x.Due > due);
                _messages.Insert(index < 0 ? _messages.Count : index, (due, action));
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>
        /// Runs the messages as they fall due until Quit is called; on this looper's thread only. A
        /// message that throws ends the loop with its exception.
        /// </summary>
        public void Loop()
        {
            if (!IsCurrentThread)
                throw new InvalidOperationException("A looper runs on its own thread only.");
            while (true)
            {
                Action next;
                lock (_lock)
                {
                    if (_quit)
                    {
                        _quit = false;
                        return;
                    }
                    var now = DateTime.UtcNow;
                    if (_messages.Count == 0 || _messages[0].Due > now)
                    {
                        Monitor.Wait(_lock, _messages.Count == 0 ? Timeout.InfiniteTimeSpan : _messages[0].Due - now);
                        continue;
                    }
                    next = _messages[0].Action;
                    _messages.RemoveAt(0);
                }
                next();
            }
        }

        /// <summary>Makes Loop return once the message it is running is done.</summary>
        internal void Quit()
        {
            lock (_lock)
            {
                _quit = true;
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>Posts continuations to the looper; Send runs at once on the looper's thread, else waits for it.</summary>
        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    _looper.Post(() =>
                    {
                        try { d(state); }
                        finally { done.Set(); }
                    });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

// Stand-in for Android's main (UI) thread and its looper: one thread that runs, in order, every
// action posted to it (Device.BeginInvokeOnMainThread, timers, animation ticks, await continuations).
// The launcher and the tests run their taps on it and wait for it to fall idle.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public static class UiThread
    {
        static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        static readonly Thread Thread = new Thread(Loop) { IsBackground = true, Name = "main" };
        // Posted actions not yet run, plus async void handlers (button clicks ...) not yet finished.
        static int busy;

        /// <summary>Exceptions that nothing caught on the UI thread (on a phone: the app's crash).</summary>
        public static readonly ConcurrentQueue<Exception> Crashes = new ConcurrentQueue<Exception>();

        internal static event Action ActionDone;

        static UiThread() => Thread.Start();

        public static bool IsCurrent => Thread.CurrentThread == Thread;

        public static void Post(Action action)
        {
            Interlocked.Increment(ref busy);
            Queue.Add(action);
        }

        public static void Run(Action action) => Run<object>(() => { action(); return null; });

        /// <summary>Runs on the UI thread and waits for the result; an exception reaches the caller.</summary>
        public static T Run<T>(Func<T> func)
        {
            if (IsCurrent)
                return func();
            T result = default;
            ExceptionDispatchInfo error = null;
            var done = new ManualResetEventSlim();
            Post(() =>
            {
                try { result = func(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            });
            done.Wait();
            error?.Throw();
            return result;
        }

        /// <summary>Waits until nothing is queued and no async handler is still running.</summary>
        public static bool WaitIdle(TimeSpan timeout)
        {
            var watch = Stopwatch.StartNew();
            while (Volatile.Read(ref busy) > 0)
            {
                if (watch.Elapsed > timeout)
                    return false;
                Thread.Sleep(5);
            }
            return true;
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            foreach (var action in Queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                    ActionDone?.Invoke();
                }
                catch (Exception e)
                {
                    Crashes.Enqueue(e);
                    Console.Error.WriteLine("crash: " + e);
                }
                finally
                {
                    Interlocked.Decrement(ref busy);
                }
            }
        }

        sealed class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => UiThread.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
            public override void OperationStarted() => Interlocked.Increment(ref busy);
            public override void OperationCompleted() => Interlocked.Decrement(ref busy);
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

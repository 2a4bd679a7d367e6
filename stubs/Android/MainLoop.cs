// Stands in for the Android main (UI) thread and its looper: one thread that runs posted actions
// in order under its own SynchronizationContext, as Xamarin.Forms' main-thread calls expect.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public static class MainLoop
    {
        private static readonly object Gate = new object();
        private static readonly Queue<(Action Action, bool Counts)> Queue = new Queue<(Action, bool)>();
        private static readonly List<(DateTime Due, Action Action)> Delayed = new List<(DateTime, Action)>();
        private static Thread _thread;
        private static int _pending;
        private static int _http;
        private static long _activity;

        /// <summary>
        /// Exceptions that escaped the main thread's work (the app would crash on a phone); the
        /// text screen shows and clears them.
        /// </summary>
        public static ConcurrentQueue<Exception> Errors { get; } = new ConcurrentQueue<Exception>();

        public static bool IsMainThread => Thread.CurrentThread == _thread;

        /// <summary>
        /// Starts the main thread once; later calls do nothing.
        /// </summary>
        public static void Start()
        {
            lock (Gate)
            {
                if (_thread != null)
                {
                    return;
                }
                _thread = new Thread(Run) { IsBackground = true, Name = "main" };
                _thread.Start();
            }
            DiagnosticListener.AllListeners.Subscribe(new HttpWatcher());
        }

        public static void Post(Action action) => Enqueue(action, true);

        /// <summary>
        /// Runs the action on the main thread after the delay. Timers do not keep the app busy.
        /// </summary>
        public static void PostDelayed(TimeSpan delay, Action action)
        {
            lock (Gate)
            {
                Delayed.Add((DateTime.UtcNow + delay, action));
                Monitor.PulseAll(Gate);
            }
        }

        public static T Invoke<T>(Func<T> func)
        {
            if (IsMainThread)
            {
                return func();
            }
            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Enqueue(() =>
            {
                try
                {
                    result = func();
                }
                catch (Exception e)
                {
                    error = e;
                }
                done.Set();
            }, true);
            done.Wait();
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        /// <summary>
        /// Waits until the app is idle: nothing queued or running on the main thread, no http
        /// request open and no work queued on the thread pool for a short settle time (work that merely
        /// completes on the pool does not count: a test host completes some all the time). Then it runs
        /// onQuiet on the main thread; when that reports a change, it waits again. Gives up after
        /// 30 seconds of constant work.
        /// </summary>
        public static void WaitForIdle(Func<bool> onQuiet = null)
        {
            var settle = TimeSpan.FromMilliseconds(150);
            var deadline = DateTime.UtcNow.AddSeconds(30);
            var last = Snapshot();
            var quietSince = DateTime.UtcNow;
            while (DateTime.UtcNow < deadline)
            {
                Thread.Sleep(10);
                var now = Snapshot();
                if (now != last || _pending > 0 || _http > 0 || ThreadPool.PendingWorkItemCount > 0)
                {
                    last = now;
                    quietSince = DateTime.UtcNow;
                    continue;
                }
                if (DateTime.UtcNow - quietSince < settle)
                {
                    continue;
                }
                if (onQuiet == null || !Invoke(onQuiet))
                {
                    return;
                }
                last = Snapshot();
                quietSince = DateTime.UtcNow;
            }
        }

        private static long Snapshot() => Interlocked.Read(ref _activity);

        private static void Enqueue(Action action, bool counts)
        {
            lock (Gate)
            {
                if (counts)
                {
                    _pending++;
                }
                Queue.Enqueue((action, counts));
                Monitor.PulseAll(Gate);
            }
        }

        private static void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new MainLoopSynchronizationContext());
            while (true)
            {
                (Action Action, bool Counts) item;
                lock (Gate)
                {
                    while (Queue.Count == 0)
                    {
                        var now = DateTime.UtcNow;
                        var next = DateTime.MaxValue;
                        for (var i = Delayed.Count - 1; i >= 0; i--)
                        {
                            if (Delayed[i].Due <= now)
                            {
                                Queue.Enqueue((Delayed[i].Action, false));
                                Delayed.RemoveAt(i);
                            }
                            else if (Delayed[i].Due < next)
                            {
                                next = Delayed[i].Due;
                            }
                        }
                        if (Queue.Count == 0)
                        {
                            Monitor.Wait(Gate, next == DateTime.MaxValue ? Timeout.InfiniteTimeSpan : next - now);
                        }
                    }
                    item = Queue.Dequeue();
                }
                try
                {
                    item.Action();
                }
                catch (Exception e)
                {
                    Errors.Enqueue(e);
                    Console.Error.WriteLine(e);
                }
                finally
                {
                    if (item.Counts)
                    {
                        lock (Gate) _pending--;
                        Interlocked.Increment(ref _activity);
                    }
                }
            }
        }

        private class MainLoopSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Invoke(() =>
            {
                d(state);
                return true;
            });

            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>
        /// Counts the http requests that are open, through the events that HttpClient reports.
        /// </summary>
        private class HttpWatcher : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
                }
            }

            public void OnNext(KeyValuePair<string, object> value)
            {
                if (value.Key == "System.Net.Http.HttpRequestOut.Start")
                {
                    Interlocked.Increment(ref _http);
                }
                else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
                {
                    Interlocked.Decrement(ref _http);
                }
                Interlocked.Increment(ref _activity);
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}

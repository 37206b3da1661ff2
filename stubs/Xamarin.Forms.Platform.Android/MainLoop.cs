// Stand-in of the Android main (UI) thread that Xamarin.Forms posts to: one thread runs the queued
// work in order. Not part of the real library; the host runs it. With no loop running (tests),
// posted work runs at once on the caller's thread.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public static class MainLoop
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static Thread thread;
        static int busy;

        public static bool IsRunning => thread != null;

        public static bool IsOnLoop => Thread.CurrentThread == thread;

        /// <summary>True while work is queued or running on the loop.</summary>
        public static bool IsBusy => queue.Count > 0 || Volatile.Read(ref busy) > 0;

        /// <summary>The last exception a posted action threw, which the loop printed and survived.</summary>
        public static event Action<Exception> Crashed;

        public static void Post(Action action)
        {
            if (thread == null)
                action();
            else
                queue.Add(action);
        }

        /// <summary>Starts the loop on a new thread; async continuations of its work come back to it.</summary>
        public static void Start()
        {
            var started = new ManualResetEventSlim();
            thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new LoopContext());
                started.Set();
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    Interlocked.Increment(ref busy);
                    try { action(); }
                    catch (Exception e) { Crashed?.Invoke(e); }
                    finally { Interlocked.Decrement(ref busy); }
                }
            }) { IsBackground = true, Name = "main" };
            thread.Start();
            started.Wait();
        }

        /// <summary>Runs action on the loop and waits for it.</summary>
        public static void Invoke(Action action)
        {
            if (thread == null || IsOnLoop) { action(); return; }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null) throw error;
        }

        class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

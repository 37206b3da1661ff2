// The stand-in device's part: waits until the app is idle (nothing queued on the main thread, no
// web request under way) so the screen is printed once the page has loaded its data.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    static class Settle
    {
        static int requests;

        public static void Watch()
        {
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref requests);
                        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref requests);
                    }), (name, a, b) => true);
            }));
        }

        /// <summary>Returns once the app has been idle for a moment, or after a time limit.</summary>
        public static void Wait(int quietMs = 400, int limitMs = 20000)
        {
            var quiet = 0;
            for (var waited = 0; quiet < quietMs && waited < limitMs; waited += 50)
            {
                Thread.Sleep(50);
                quiet = MainLoop.IsBusy || Volatile.Read(ref requests) > 0 ? 0 : quiet + 50;
            }
        }

        class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;
            public Observer(Action<T> next) => this.next = next;
            public void OnCompleted() { }
            public void OnError(Exception error) { }
            public void OnNext(T value) => next(value);
        }
    }
}

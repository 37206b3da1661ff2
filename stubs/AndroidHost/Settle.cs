// The stand-in device's part: waits until the app is idle (no web request under way and the screen
// unchanged for a moment) so the screen is printed once the page has loaded its data.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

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

        /// <summary>Returns once no request is under way and screen() has not changed for a moment, or after a time limit.</summary>
        public static void Wait(Func<string> screen, int quietMs = 500, int limitMs = 20000)
        {
            var last = screen();
            var quiet = 0;
            for (var waited = 0; quiet < quietMs && waited < limitMs; waited += 100)
            {
                Thread.Sleep(100);
                var now = screen();
                quiet = now != last || Volatile.Read(ref requests) > 0 ? 0 : quiet + 100;
                last = now;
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

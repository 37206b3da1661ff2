// Stand-in of the Java side of Mono.Android: Java.Lang.Object, ICharSequence, Java.IO.File, Java.Net.InetAddress,
// and the Android.Runtime helpers the code names. Plain .NET objects; nothing is bridged.
using System;
using System.Net;
using System.Net.NetworkInformation;

namespace Java.Lang
{
    public class Object : IDisposable, Android.Runtime.IJavaObject
    {
        /// <summary>
        /// Always zero in this stub, unlike Mono.Android, where it holds the object's JNI
        /// reference.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;
        public virtual void Dispose() { }
        public T JavaCast<T>() where T : class => this as T;
    }

    public interface ICharSequence : IDisposable
    {
        int Length();
        string ToString();
    }

    public class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public int Length() => value.Length;
        public override string ToString() => value;
    }

    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message) { }
    }

    /// <summary>
    /// Throwable derives from Exception here, unlike Mono.Android, where Java.Lang.Exception
    /// derives from Throwable.
    /// </summary>
    public class Throwable : Exception
    {
        public Throwable(string message) : base(message) { }
    }

}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        readonly string path;
        public File(string path) { this.path = path; }
        public string Path => path;
        public bool Exists() => System.IO.File.Exists(path) || System.IO.Directory.Exists(path);
    }
}

namespace Java.Net
{
    public class UnknownHostException : Java.Lang.Exception
    {
        public UnknownHostException(string message) : base(message) { }
    }

    public class InetAddress : Java.Lang.Object
    {
        readonly IPAddress address;
        InetAddress(IPAddress address) { this.address = address; }

        public static InetAddress GetByName(string host)
        {
            try
            {
                return new InetAddress(Dns.GetHostAddresses(host)[0]);
            }
            catch (System.Exception e)
            {
                throw new UnknownHostException(host + ": " + e.Message);
            }
        }

        public bool IsReachable(int timeout)
        {
            try
            {
                using (var ping = new Ping())
                    return ping.Send(address, timeout).Status == IPStatus.Success;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public static class Extensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class => instance as T;
    }

    [AttributeUsage(AttributeTargets.All)]
    public class GeneratedEnumAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class PreserveAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(System.Exception exception) { Exception = exception; }
        public System.Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        /// <summary>Hands an exception thrown on the UI thread to the app's handlers; true when one handled it.</summary>
        internal static bool Raise(System.Exception e)
        {
            var handler = UnhandledExceptionRaiser;
            if (handler == null) return false;
            var args = new RaiseThrowableEventArgs(e);
            handler(null, args);
            return args.Handled;
        }
    }
}

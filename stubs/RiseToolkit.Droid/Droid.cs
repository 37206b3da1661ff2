// Stand-in of RiseToolkit's Android implementations (RiseToolkit.Connectivity.Droid and
// RiseToolkit.Native.Droid, not served): the stand-in device has no NFC reader, and the device
// actions are printed as the screen would show them.
using System;
using Android.App;

namespace RiseToolkit.Connectivity.Droid
{
    public class LocalNfcImplementation : INfc, ISettings
    {
        Activity activity;

        public void Init(Activity activity)
        {
            this.activity = activity;
        }

        /// <summary>The stand-in device has no NFC reader to switch on.</summary>
        public bool CanAutoEnable() => false;

        public void Disable()
        {
        }
    }
}

namespace RiseToolkit.Native.Droid
{
    public class NativeImplementation : INative
    {
        public void LaunchSettingsApp(string packageName) => Console.WriteLine($"[the settings of {packageName} open]");

        /// <summary>The stand-in device keeps no web view cookies.</summary>
        public void ClearAllCookies()
        {
        }
    }
}

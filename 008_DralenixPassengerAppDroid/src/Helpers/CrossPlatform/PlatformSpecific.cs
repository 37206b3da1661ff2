/*
 * Android implementation of IPlatformSpecific: reports whether the device looks like an emulator,
 * and shows or hides the Forms title bar.
 */
using System;
using Android.OS;
using Dralenix.App;
using Xamarin.Forms;

namespace Dralenix.PassengerApp.Droid.Helpers.CrossPlatform
{
    public class PlatformSpecific : IPlatformSpecific
    {
        /// <summary>
        /// The check is true for any fingerprint containing "vbox" or "generic". A null fingerprint
        /// gives false.
        /// </summary>
        public bool IsSimulator => Build.Fingerprint != null && (Build.Fingerprint.Contains("vbox") || Build.Fingerprint.Contains("generic"));

        public void SetMenuVisibility(bool visible)
        {
            var setTitleBarVisibility = visible ? AndroidTitleBarVisibility.Default : AndroidTitleBarVisibility.Never;
            Forms.SetTitleBarVisibility(setTitleBarVisibility);
        }
    }
}

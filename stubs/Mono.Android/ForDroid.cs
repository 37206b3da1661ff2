// Stand-in of the Android members the passenger app's Android part (008) calls and the rest of this
// stand-in lacks: the package manager's launch intent, the app's MainLauncher activity.
using System;
using System.Linq;
using Android.App;

namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
        readonly Context context;

        internal PackageManager(Context context)
        {
            this.context = context;
        }

        /// <summary>The intent that starts the app's MainLauncher activity, as the launcher's icon does.</summary>
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            var launcher = AndroidDevice.AppAssembly?.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
                && ((ActivityAttribute)Attribute.GetCustomAttribute(t, typeof(ActivityAttribute)))?.MainLauncher == true);
            return launcher == null ? null : new Intent(context, launcher);
        }
    }
}

namespace Android.Content
{
    public static class ContextPackageManager
    {
        extension(Context context)
        {
            public PM.PackageManager PackageManager => new PM.PackageManager(context);
        }
    }
}

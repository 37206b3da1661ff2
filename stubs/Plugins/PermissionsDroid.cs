// Stand-in of Plugin.Permissions' Android part: the activity hands it the results of its permission
// requests. The stand-in device grants the permissions at once, so no request waits for them.
namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}

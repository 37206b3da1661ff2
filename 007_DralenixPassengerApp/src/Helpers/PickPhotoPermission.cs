using Xamarin.Essentials;

namespace Dralenix.PassengerApp.Helpers
{
    /// <summary>
    /// Android 13's permission to read the user's photos, which replaced reading storage.
    /// </summary>
    public class PickPhotoPermission : Permissions.BasePlatformPermission
    {
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions =>
            new (string, bool)[] { ("android.permission.READ_MEDIA_IMAGES", true) };
    }
}

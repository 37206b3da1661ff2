// Stand-in of RiseToolkit's native services (RiseToolkit.Native, not served): INative, the
// device actions the app asks for. Written from its callers; the platform implements it.
namespace RiseToolkit.Native
{
    public interface INative
    {
        void LaunchSettingsApp(string packageName);
        void ClearAllCookies();
    }
}

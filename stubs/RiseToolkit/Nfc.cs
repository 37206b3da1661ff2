// Stand-in of RiseToolkit's NFC service (RiseToolkit.Connectivity, not served): INfc and the
// ISettings its implementation offers. Written from their callers; the platform implements them.
namespace RiseToolkit.Connectivity
{
    public interface INfc
    {
    }

    public interface ISettings
    {
        bool CanAutoEnable();
        void Disable();
    }
}

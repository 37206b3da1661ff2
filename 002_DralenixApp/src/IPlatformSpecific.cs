namespace Dralenix.App
{
    /// <summary>
    /// What the running platform reports about itself; each platform registers its own
    /// implementation with the DependencyService.
    /// </summary>
    public interface IPlatformSpecific
    {
        bool IsSimulator { get; }
    }
}

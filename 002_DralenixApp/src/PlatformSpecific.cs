/*
 * Implements IPlatformSpecific with IsSimulator always returning false.
 */
namespace Dralenix.App
{
    public class PlatformSpecific : IPlatformSpecific
    {
        public bool IsSimulator => false;
    }
}

/*
 * Declares an interface that returns a version string and an integer build number.
 */
using Xamarin.Forms.Xaml;

namespace Dralenix.PassengerApp
{
    public interface IAppVersion
    {
        string GetVersion();
        int GetBuild();
    }
}

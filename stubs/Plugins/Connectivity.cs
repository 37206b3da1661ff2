// Stand-in of Plugin.Connectivity (Xam.Plugin.Connectivity, not served): the stand-in device is
// connected unless DRALENIX_OFFLINE is set.
using System;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static bool IsSupported => true;
        public static Abstractions.IConnectivity Current { get; } = new StandInConnectivity();
    }

    class StandInConnectivity : Abstractions.IConnectivity
    {
        public bool IsConnected => string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DRALENIX_OFFLINE"));
    }
}

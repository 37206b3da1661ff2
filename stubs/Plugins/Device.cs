// Stand-ins of Plugin.Vibrate, Plugin.TextToSpeech and Plugin.Permissions (not served), on the
// stand-in device: a vibration and a spoken text are printed; location permission is granted.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Vibrate.Abstractions
{
    public interface IVibrate
    {
        bool CanVibrate { get; }
        void Vibration(TimeSpan? duration = null);
    }
}

namespace Plugin.Vibrate
{
    public static class CrossVibrate
    {
        public static Abstractions.IVibrate Current { get; } = new StandInVibrate();
    }

    class StandInVibrate : Abstractions.IVibrate
    {
        public bool CanVibrate => true;
        /// <summary>
        /// Ignores the duration and prints a line, where the real plugin vibrates the device.
        /// </summary>
        public void Vibration(TimeSpan? duration = null) => Console.WriteLine("[device] vibrate");
    }
}

namespace Plugin.TextToSpeech.Abstractions
{
    public interface ITextToSpeech
    {
        Task Speak(string text, CancellationToken? cancelToken = null);
    }
}

namespace Plugin.TextToSpeech
{
    public static class CrossTextToSpeech
    {
        public static Abstractions.ITextToSpeech Current { get; } = new StandInTextToSpeech();
    }

    class StandInTextToSpeech : Abstractions.ITextToSpeech
    {
        /// <summary>
        /// Completes at once and ignores the token, where the real plugin completes when the
        /// speaking ends.
        /// </summary>
        public Task Speak(string text, CancellationToken? cancelToken = null)
        {
            Console.WriteLine("[device] speak: " + text);
            return Task.CompletedTask;
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Unknown, Location }

    public enum PermissionStatus { Denied, Disabled, Granted, Restricted, Unknown }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    using Plugin.Permissions.Abstractions;

    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new StandInPermissions();
    }

    class StandInPermissions : IPermissions
    {
        /// <summary>
        /// Always Granted here, where the real plugin reads the platform's permission state.
        /// </summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(PermissionStatus.Granted);

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(false);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
                results[permission] = PermissionStatus.Granted;
            return Task.FromResult(results);
        }
    }
}

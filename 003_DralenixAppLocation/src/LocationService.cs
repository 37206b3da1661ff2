/*
 * Wraps the Plugin.Geolocator singleton CrossGeolocator.Current for one-shot position reads and
 * for continuous listening. GetLastLocationAsync turns the plugin's Position into a LocationModel
 * or null. Starting listening attaches this object's handlers after the plugin starts, and
 * stopping detaches them after the plugin stops. Listening state lives in the plugin singleton,
 * not in this class.
 */
using Dralenix.App.Location.Models;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Threading.Tasks;

namespace Dralenix.App.Location
{
    /// <summary>
    /// GPS位置 服务实现接口
    /// </summary>
    public class LocationService : ILocation
    {

        public LocationService()
        {

        }

        public event EventHandler PositionChanged;
        public event EventHandler PositionError;

        /// <summary>
        /// 获取最后有效GPS位置
        /// </summary>
        /// <param name="timeout">超时秒数</param>
        /// <returns>经纬度</returns>
        public async Task<LocationModel> GetLastLocationAsync(int timeout = 10)
        {
            var locator = CrossGeolocator.Current;

            // timeout is in seconds, so the default 10 becomes a 10-second wait; any exception
            // from the request is caught and gives null, the same result as an unusable fix.
            try
            {
                // 获取位置
                var position =
                    await locator.GetPositionAsync(TimeSpan.FromSeconds(timeout));

                // 部分厂家Android手机位置返回0，代表无效无需处理
                if (position == null || position.Latitude == 0) return null;

                // Only latitude and longitude are kept; altitude, accuracy, speed and timestamp
                // from the plugin's Position are dropped.
                return new LocationModel
                {
                    Latitude = position.Latitude,
                    Longitude = position.Longitude
                };
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 检查后台监听是否开启
        /// </summary>
        /// <returns>是否开启</returns>
        public bool IsLocationListening()
        {
            var locator = CrossGeolocator.Current;
            // Reads the plugin singleton, so this reports listening started through any caller,
            // not only this instance.
            return locator.IsListening;
        }

        /// <summary>
        /// 开启后台监听定位服务
        /// </summary>
        /// <param name="minimumTime">最小间隔周期（IOS不支持该设置）</param>
        public async Task<bool> StartLocationListeningAsync(TimeSpan minimumTime, double minimumDistance,
            bool includeHeading = false, ListenerSettings listenerSettings = null)
        {
            // When already listening, returns true at once: the new interval, distance and
            // settings are not applied and handlers are not attached again.
            if (CrossGeolocator.Current.IsListening) return true;

            // A null argument falls back to plugin defaults; seven properties are then copied into
            // a new ListenerSettings, so the caller's object is not the one handed to the plugin.
            if (listenerSettings == null) listenerSettings = new ListenerSettings();
            var result = await CrossGeolocator.Current.StartListeningAsync(minimumTime, minimumDistance, includeHeading,
                new ListenerSettings
                {
                    ActivityType = listenerSettings.ActivityType,
                    AllowBackgroundUpdates = listenerSettings.AllowBackgroundUpdates,
                    DeferLocationUpdates = listenerSettings.DeferLocationUpdates,
                    DeferralDistanceMeters = listenerSettings.DeferralDistanceMeters,
                    DeferralTime = listenerSettings.DeferralTime,
                    ListenForSignificantChanges = listenerSettings.ListenForSignificantChanges,
                    PauseLocationUpdatesAutomatically = listenerSettings.PauseLocationUpdatesAutomatically
                });

            // Handlers are attached only after the start call completes, whatever its result.
            CrossGeolocator.Current.PositionChanged += Current_PositionChanged;
            CrossGeolocator.Current.PositionError += Current_PositionError;
            return result;

        }

        /// <summary>
        /// 关闭后台定位监听服务
        /// </summary>
        public async Task<bool> StopLocationListeningAsync()
        {
            if (!CrossGeolocator.Current.IsListening) return true;

            var result = await CrossGeolocator.Current.StopListeningAsync();

            CrossGeolocator.Current.PositionChanged -= Current_PositionChanged;
            CrossGeolocator.Current.PositionError -= Current_PositionError;

            return result;
        }

        private void Current_PositionError(object sender, PositionErrorEventArgs e)
        {

        }

        private void Current_PositionChanged(object sender, PositionEventArgs e)
        {

        }
    }

}

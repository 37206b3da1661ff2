using Dralenix.App.Location.Models;
using Plugin.Geolocator.Abstractions;
using System;
using System.Threading.Tasks;

namespace Dralenix.App.Location
{
    /// <summary>
    /// GPS位置 服务接口
    /// </summary>
    public interface ILocation
    {
        /// <summary>
        /// 获取最后有效GPS位置
        /// </summary>
        /// <param name="timeout">超时秒数</param>
        /// <returns>经纬度</returns>
        Task<LocationModel> GetLastLocationAsync(int timeout = 10);

        /// <summary>
        /// 检查后台监听是否开启
        /// </summary>
        /// <returns>是否开启</returns>
        bool IsLocationListening();

        /// <summary>
        /// 开启后台监听定位服务
        /// </summary>
        /// <param name="minimumTime">最小间隔周期（IOS不支持该设置）</param>
        Task<bool> StartLocationListeningAsync(TimeSpan minimumTime, double minimumDistance,
            bool includeHeading = false, ListenerSettings listenerSettings = null);

        /// <summary>
        /// 关闭后台定位监听服务
        /// </summary>
        Task<bool> StopLocationListeningAsync();
    }

}

/*
 * Sets the analytics "Location" item to the given text; if that assignment throws, the key is
 * removed rather than keeping an older location.
 */
using System;
using System.Collections.Generic;

namespace Dralenix.App.Services.Extensions
{
    public static class AnalyticsExtensions
    {
        public static void UpdateLocation(this Analytics analytics, string location)
        {
            try
            {
                analytics.Items["Location"] = location;
            }
            catch (Exception)
            {
                analytics.Items.Remove("Location");
            }
        }
    }
}

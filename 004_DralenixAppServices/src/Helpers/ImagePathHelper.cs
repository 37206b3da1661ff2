/*
 * Makes an image path usable on the web: null becomes empty, and a path with no "http" anywhere
 * gets "https:" put in front, which suits protocol-relative paths.
 */
using System;

namespace Dralenix.App.Services.Helpers
{
    public class ImagePathHelper
    {
        public static string WebImage(string filePath)
        {
            if(filePath == null)
            {
                return string.Empty;
            }

            if (!filePath.Contains("http"))
            {
                return $"https:{filePath}";
            }

            return filePath;
        }
       
    }
}

/*
 * Reads and writes whole text files by path: ReadAll treats a missing file as empty text, and
 * Overwrite replaces any existing contents.
 */
using System;
using System.IO;
using Dralenix.Services.Helpers;

namespace Dralenix.Services
{
    public class FileService
    {
        public static string ReadAll(string filename)
        {
            string result;

            // A missing file and an existing empty file both give an empty string, so callers
            // cannot tell them apart.
            if (File.Exists(filename))
            {
                using (StreamReader sr = new StreamReader(filename)) { result = sr.ReadToEnd(); }
            }
            else
            {
                return string.Empty;
            }

            return result;
        }

        public static void Overwrite(string filename, string text)
        {
            File.WriteAllText(filename, text);
        }

        private static string TamperWithFileName(string filename)
        {
            return filename.Replace("/.config", "");
        }
    }
}

/*
 * Converts between streams and Base64 text. A stream is read into a byte array and then encoded.
 * Text is decoded back into bytes, or into a new in-memory stream over those bytes.
 */
using System;
using System.IO;

namespace Dralenix.App.Extensions
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Converts a Stream to Base64String
        /// </summary>
        /// <returns>String (Base64 Encoded)</returns>
        /// <param name="stream">Stream.</param>
        public static string ConvertToBase64(this Stream stream)
        {
            byte[] bytes;
            using (var memoryStream = new MemoryStream())
            {
                // CopyTo reads from the stream's current position to its end, so a stream that has
                // already been read partway yields only its remaining bytes.
                stream.CopyTo(memoryStream);
                bytes = memoryStream.ToArray();
            }

            return Convert.ToBase64String(bytes);
        }

        public static Stream ConvertFromBase64(this string base64String)
        {
            return new MemoryStream(ConvertFromBase64ToBytes(base64String));
        }

        public static byte[] ConvertFromBase64ToBytes(this string base64String)
        {
            return Convert.FromBase64String(base64String);
        }
    }
}

// Stand-in of the Dralenix portal server: draws a ticket's barcode (Code 39) as a PNG image, given
// to the apps as base64 text.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Backend
{
    static class Barcode
    {
        const string Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";

        // Nine elements per character (bar, space, bar, ...), 1 = wide, in the order of Chars.
        static readonly string[] Patterns =
        {
            "000110100", "100100001", "001100001", "101100000", "000110001", "100110000", "001110000", "000100101", "100100100", "001100100",
            "100001001", "001001001", "101001000", "000011001", "100011000", "001011000", "000001101", "100001100", "001001100", "000011100",
            "100000011", "001000011", "101000010", "000010011", "100010010", "001010010", "000000111", "100000110", "001000110", "000010110",
            "110000001", "011000001", "111000000", "010010001", "110010000", "011010000", "010000101", "110000100", "011000100", "010010100",
            "010101000", "010100010", "010001010", "000101010"
        };

        /// <summary>Base64 of a PNG showing text as a Code 39 barcode between its '*' start and stop marks.</summary>
        public static string Png(string text)
        {
            const int narrow = 2, wide = 5, quiet = 20, height = 80;
            var columns = new List<bool>(Enumerable.Repeat(false, quiet));
            foreach (var c in "*" + text.ToUpperInvariant() + "*")
            {
                var pattern = Patterns[Chars.IndexOf(c) is var i && i >= 0 ? i : Chars.IndexOf('-')];
                for (var e = 0; e < 9; e++)
                    columns.AddRange(Enumerable.Repeat(e % 2 == 0, pattern[e] == '1' ? wide : narrow));
                columns.AddRange(Enumerable.Repeat(false, narrow));
            }
            columns.AddRange(Enumerable.Repeat(false, quiet));

            var row = new byte[columns.Count + 1];
            for (var x = 0; x < columns.Count; x++)
                row[x + 1] = columns[x] ? (byte)0 : (byte)255;
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                for (var y = 0; y < height; y++)
                    z.Write(row, 0, row.Length);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", BigEndian(columns.Count).Concat(BigEndian(height)).Concat(new byte[] { 8, 0, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return Convert.ToBase64String(png.ToArray());
        }

        static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        static void Chunk(Stream png, string type, byte[] data)
        {
            var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian(data.Length));
            png.Write(typed);
            png.Write(BigEndian((int)Crc32(typed)));
        }

        static uint Crc32(byte[] bytes)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }
    }
}

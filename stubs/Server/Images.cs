// Stand-in for the school's HTTP API: the images it draws (captcha pictures and avatars made
// from a name), written as plain 24-bit BMP files.
using System;
using System.IO;
using System.Text;

namespace Bellanex.StubServer
{
    public static class Images
    {
        // 3x5 digit glyphs, one row per 3 bits, top row first.
        static readonly int[][] Glyphs =
        {
            new[] { 7, 5, 5, 5, 7 }, new[] { 2, 6, 2, 2, 7 }, new[] { 7, 1, 7, 4, 7 }, new[] { 7, 1, 7, 1, 7 }, new[] { 5, 5, 7, 1, 1 },
            new[] { 7, 4, 7, 1, 7 }, new[] { 7, 4, 7, 5, 7 }, new[] { 7, 1, 1, 1, 1 }, new[] { 7, 5, 7, 5, 7 }, new[] { 7, 5, 7, 1, 7 }
        };

        /// <summary>The code's digits drawn dark on light, 6 pixels a glyph cell, with a speckled background.</summary>
        public static byte[] Captcha(string code)
        {
            const int scale = 6;
            int width = (code.Length * 4 + 1) * scale, height = 7 * scale;
            var rnd = new Random();
            return Bmp(width, height, (x, y) =>
            {
                int cx = x / scale, cy = y / scale;
                int index = (cx - 1) / 4, col = (cx - 1) % 4;
                if (cx >= 1 && index < code.Length && col < 3 && cy >= 1 && cy <= 5)
                {
                    var rows = Glyphs[code[index] - '0'];
                    if ((rows[cy - 1] >> (2 - col) & 1) != 0) return (30, 30, 90);
                }
                var v = (byte)(220 + rnd.Next(36));
                return (v, v, v);
            });
        }

        /// <summary>A square of the given size filled with the colour (hex "rrggbb") or one taken from the name.</summary>
        public static byte[] AvatarFromName(string name, int size, string backgroundColor)
        {
            (byte, byte, byte) colour;
            if (!string.IsNullOrEmpty(backgroundColor) && backgroundColor.TrimStart('#').Length == 6)
            {
                var hex = backgroundColor.TrimStart('#');
                colour = (Convert.ToByte(hex.Substring(0, 2), 16), Convert.ToByte(hex.Substring(2, 2), 16), Convert.ToByte(hex.Substring(4, 2), 16));
            }
            else
            {
                int h = 17;
                foreach (var b in Encoding.UTF8.GetBytes(name ?? "")) h = h * 31 + b;
                colour = ((byte)(h & 0x7f | 0x40), (byte)(h >> 8 & 0x7f | 0x40), (byte)(h >> 16 & 0x7f | 0x40));
            }
            size = Math.Clamp(size, 1, 512);
            return Bmp(size, size, (x, y) => colour);
        }

        static byte[] Bmp(int width, int height, Func<int, int, (byte R, byte G, byte B)> pixel)
        {
            int stride = (width * 3 + 3) & ~3;
            int dataSize = stride * height;
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write((byte)'B'); w.Write((byte)'M');
            w.Write(54 + dataSize); w.Write(0); w.Write(54);
            w.Write(40); w.Write(width); w.Write(height); w.Write((short)1); w.Write((short)24);
            w.Write(0); w.Write(dataSize); w.Write(2835); w.Write(2835); w.Write(0); w.Write(0);
            var row = new byte[stride];
            for (int y = height - 1; y >= 0; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    var (r, g, b) = pixel(x, y);
                    row[x * 3] = b; row[x * 3 + 1] = g; row[x * 3 + 2] = r;
                }
                w.Write(row);
            }
            return ms.ToArray();
        }
    }
}

// Stand-in for FFImageLoading (Xamarin.FFImageLoading): part of the decoding step. The Android
// stand-in decodes PNG only; for the other formats the width and height are read from the GIF, BMP,
// JPEG or WebP header, and the image is a bitmap of that size.
namespace FFImageLoading
{
    static class ImageHeader
    {
        /// <summary>The picture's size, or null when the bytes are none of the known image formats.</summary>
        public static (int Width, int Height)? ReadSize(byte[] b)
        {
            if (b == null || b.Length < 10) return null;
            // PNG: signature, then the IHDR chunk with big-endian width and height.
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return (BigEndian(b, 16), BigEndian(b, 20));
            // GIF: little-endian 16-bit width and height after "GIF8xa".
            if (b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
                return (b[6] | b[7] << 8, b[8] | b[9] << 8);
            // BMP: little-endian 32-bit width and height in the info header.
            if (b.Length >= 26 && b[0] == 'B' && b[1] == 'M')
                return (LittleEndian(b, 18), System.Math.Abs(LittleEndian(b, 22)));
            // WebP (lossy VP8 frame): 14-bit width and height after the start code.
            if (b.Length >= 30 && b[0] == 'R' && b[1] == 'I' && b[2] == 'F' && b[3] == 'F' && b[8] == 'W' && b[12] == 'V' && b[15] == ' ')
                return ((b[26] | b[27] << 8) & 0x3FFF, (b[28] | b[29] << 8) & 0x3FFF);
            // JPEG: walk the segments to the first start-of-frame marker.
            if (b[0] == 0xFF && b[1] == 0xD8)
            {
                var i = 2;
                while (i + 9 < b.Length)
                {
                    if (b[i] != 0xFF) { i++; continue; }
                    var marker = b[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return (b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
                    i += 2 + (b[i + 2] << 8 | b[i + 3]);
                }
            }
            return null;
        }

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

        static int LittleEndian(byte[] b, int i) => b[i] | b[i + 1] << 8 | b[i + 2] << 16 | b[i + 3] << 24;
    }
}

/*
 * Adapts an Android bitmap for ZXing decoding: the pixels are read into bytes, and the base class
 * turns them into luminance values.
 */
using System;

namespace ZXing
{
    public class BitmapLuminanceSource : RGBLuminanceSource
    {
        public BitmapLuminanceSource(Android.Graphics.Bitmap bitmap)
          : base(bitmap.Width, bitmap.Height)
        {
            var intValues = new int[bitmap.Width * bitmap.Height];
            bitmap.GetPixels(intValues, 0, bitmap.Width, 0, 0, bitmap.Width, bitmap.Height);
            var argb = new byte[intValues.Length * 4];
            // Copies each 32-bit pixel as four bytes in the platform's byte order; argb.Length
            // counts bytes, as BlockCopy expects.
            Buffer.BlockCopy(intValues, 0, argb, 0, argb.Length);
            if (bitmap.HasAlpha)
                CalculateLuminance(argb, BitmapFormat.RGBA32);
            else
                CalculateLuminance(argb, BitmapFormat.RGB32);
        }
        protected BitmapLuminanceSource(int width, int height) : base(width, height)
        {

        }
        protected override LuminanceSource CreateLuminanceSource(byte[] newLuminances, int width, int height)
        {
            var source = new BitmapLuminanceSource(width, height);
            // Reads no bitmap; the supplied luminance array is used as it is.
            source.luminances = newLuminances;
            return source;
        }
    }
}

/*
 * Shrinks large images before use. Each method first reads only the image bounds, then picks a
 * power-of-two sample size so the decoder skips pixels. ImageToJPEG55 decodes with that size,
 * writes a quality 55 JPEG into the media cache directory from FileHelpers, and returns the new
 * path.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Java.Lang;
using NLog;

namespace Bellanex.Client.AndroidClient.Utilities
{
    internal static class ImageHelpers
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Doubles the sample size while both half-edges, divided by it, stay at or above
        /// shortestEdge. For 4000×3000 with 1000, the halves 2000 and 1500 pass at 1, giving 2. At
        /// 2 the width half is 750, so the result is 2 and the decode is 2000×1500. Images within
        /// the bound keep a size of 1.
        /// </summary>
        private static int CalculateSampleSize(BitmapFactory.Options options, int shortestEdge)
        {
            var height = options.OutHeight;
            var width = options.OutWidth;
            var inSampleSize = 1;

            if (height > shortestEdge || width > shortestEdge)
                for (int halfHeight = height / 2, halfWidth = width / 2;
                    halfHeight / inSampleSize >= shortestEdge
                    && halfWidth / inSampleSize >= shortestEdge;
                    inSampleSize *= 2) ;

            return inSampleSize;
        }

        public static Bitmap DownsampleBitmap(this string path, int longestEdge)
        {
            var options = new BitmapFactory.Options {InJustDecodeBounds = true};
            // With InJustDecodeBounds set, this call only fills OutWidth and OutHeight; the pixels
            // are decoded by the second call.
            BitmapFactory.DecodeFile(path, options);
            options.InSampleSize = CalculateSampleSize(options, longestEdge);
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeFile(path, options);
        }

        public static (int, int) GetImageDimension(string path)
        {
            var options = new BitmapFactory.Options {InJustDecodeBounds = true};
            BitmapFactory.DecodeFile(path, options);
            return (options.OutWidth, options.OutHeight);
        }

        public static async Task<string> ImageToJPEG55(this Context context, string path, int upperBound)
        {
            var options = new BitmapFactory.Options {InJustDecodeBounds = true};
            BitmapFactory.DecodeFile(path, options);
            // Sampling applies only when both edges exceed upperBound; otherwise the image is
            // decoded at full size.
            if (options.OutHeight > upperBound && options.OutWidth > upperBound)
                options.InSampleSize = CalculateSampleSize(options, upperBound);
            options.InJustDecodeBounds = false;

            // The file name carries the time to the second plus a unique suffix, so each
            // conversion gets its own path.
            var cache = System.IO.Path.Combine(FileHelpers.GetMediaCacheDir(context),
                                                      $"{DateTime.Now:yyyyMMdd HHmmss} {Guid.NewGuid():N}.jpg");
            try
            {
                using var bitmap = await BitmapFactory.DecodeFileAsync(path, options);
                // https://medium.com/jolt-innovation/android-q-restricting-access-to-external-storage-11178a84f7a6
                // As of Android Q, go with the standard procedure.
                using var file = System.IO.File.Create(cache);
                await bitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 55, file);
                bitmap.Recycle();
                return cache;
            }
            catch (OutOfMemoryError ex)
            {
                // When memory runs out, the original path is returned, so the caller falls back to
                // the unconverted image. Other exceptions propagate to the caller.
                Logger?.Error(ex);
                return path;
            }
        }
    }
}

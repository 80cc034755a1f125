using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using FFImageLoading;
using FFImageLoading.Drawables;
using FFImageLoading.Targets;
using FFImageLoading.Work;

namespace Bellanex.Client.AndroidClient.Utilities
{
    /// <summary>
    /// Utilities built specifically for RENVILIN Android.
    /// </summary>
    public static class ImageServiceExtensions
    {
        /// <summary>
        /// Gets the cache key, can be used for high performace lookup of the same image without disk cache access.
        /// </summary>
        /// <param name="parameters">Current task parameters</param>
        /// <param name="raw">Whether to use cache key without processors information</param>
        /// <returns>Cache key</returns>
        public static string GetDefaultKey(this TaskParameter parameters, bool raw = false)
        {
            // A loader task is built only to read its cache key. The target is never shown to the
            // user.
            var target = new BitmapTarget();
            var userErrorCallback = parameters.OnError;
            var finishCallback = parameters.OnFinish;
            // The callbacks are re-registered as wrappers around the handlers captured above, so
            // the caller's handlers still run.
            parameters.Error(ex => userErrorCallback?.Invoke(ex))
                      .Finish(scheduledWork => finishCallback?.Invoke(scheduledWork));

            // With no path there is no key, so callers treat null as "not cacheable".
            if (string.IsNullOrEmpty(parameters.Path))
                return null;

            string keyPath;
            // The loader is disposed when the method returns; only its key is read.
            using var loader = new PlatformImageLoaderTask<ISelfDisposingBitmapDrawable>(target, parameters,
                                                                                        ImageService.Instance);
            // The raw key leaves out transformation info, so it matches the source image whatever
            // processors are applied.
            if (raw)
                keyPath = loader.KeyRaw;
            else
                keyPath = loader.Key;
            return keyPath;
        }

        /// <summary>
        /// Gets DiskCache filepath for current task if disk cache entry already exists, null otherwise.
        /// </summary>
        /// <returns>The disk cache async.</returns>
        /// <param name="parameters">Current task parameters</param>
        public static async Task<string> GetDiskCacheAsync(this TaskParameter parameters)
        {
            var cache = ImageService.Instance.Config.DiskCache;
            var defaultKey = parameters.GetDefaultKey();
            if (defaultKey == null)
                return null;
            // Disk cache entries are addressed by the MD5 of the key, not by the key itself.
            var originalKey = ImageService.Instance.Config.MD5Helper.MD5(defaultKey);
            var result = await cache.GetFilePathAsync(originalKey).ConfigureAwait(false);
            if (result != null && File.Exists(result))
                return result;

            // Pass old cache filename if any
            var destinationFolder = ImageService.Instance.Config.DiskCachePath;
            // Falls back to the file name "<md5>.<seconds>". A 7-day duration, for example, gives
            // "<md5>.604800". Invariant culture keeps locale separators out of the number.
            var duration = ImageService.Instance.Config.DiskCacheDuration
                                       .TotalSeconds.ToString(CultureInfo.InvariantCulture);
            result = Path.Combine(destinationFolder, $"{originalKey}.{duration}");
            return File.Exists(result) ? result : null;
        }

        /// <summary>
        /// Use arbitrary file on filesystem for the desired task.
        /// Return true if successful, false otherwise.
        /// </summary>
        /// <param name="parameters">Current task parameters</param>
        /// <param name="filePath">Physical file path</param>
        /// <param name="copyDoNotMove">Whether to duplicate the file or just move it.</param>
        /// <returns></returns>
        public static bool UseDiskCacheFrom(this TaskParameter parameters,
                                            string filePath, bool copyDoNotMove = false)
        {
            // The raw key is used so the stored file serves every transformed variant of the same
            // source.
            var defaultKey = parameters.GetDefaultKey(true);
            if (defaultKey == null)
                return false;

            var originalKey = ImageService.Instance.Config.MD5Helper.MD5(defaultKey);
            var duration = ImageService.Instance.Config.DiskCacheDuration
                                       .TotalSeconds.ToString(CultureInfo.InvariantCulture);
            var destinationFolder = ImageService.Instance.Config.DiskCachePath;
            // Creating the folder does nothing if it already exists.
            Directory.CreateDirectory(destinationFolder);
            var result = Path.Combine(destinationFolder, $"{originalKey}.{duration}");
            // An existing entry wins. In that case the given file is neither copied nor moved.
            if (File.Exists(result))
                return true;
            try
            {
                if (copyDoNotMove)
                {
                    File.Copy(filePath, result);
                    return true;
                }
                File.Move(filePath, result);
            }
            catch
            {
                // Any I/O failure reports false. On a failed move, the source file may still be in
                // place.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Blocks on the cache lookup. On a hit, the local file is loaded under the URL's raw key,
        /// so memory-cache lookups still match later URL loads.
        /// </summary>
        public static TaskParameter LoadDiskCacheOrUrl(this IImageService service, string url)
        {
            if (url == null)
                return service.LoadUrl(null);
            var parameter = service.LoadUrl(url);
            var file = parameter.GetDiskCacheAsync().Result;
            if (!File.Exists(file))
                return parameter;
            var key = parameter.GetDefaultKey(true);
            parameter.Dispose();
            return service.LoadFile(file).CacheKey(key);
        }

        /// <summary>
        /// Load from specified URL, or otherwise an image given directly as binary data.
        /// If the URL is not <c>null</c> and already cached, the cached file is loaded.
        /// </summary>
        /// <param name="service"></param>
        /// <param name="url">Specified URL</param>
        /// <param name="image">Data as fallback content</param>
        /// <returns></returns>
        public static TaskParameter LoadDiskCacheOrByteStream(this IImageService service,
                                                              string url, byte[] image)
        {
            // With no URL, the supplied bytes are always used.
            if (url == null)
                return service.LoadStream(async token => new MemoryStream(image));
            var parameter = service.LoadUrl(url);
            var file = parameter.GetDiskCacheAsync().Result;
            if (!File.Exists(file))
                return service.LoadStream(async token => new MemoryStream(image));
            var key = parameter.GetDefaultKey(true);
            parameter.Dispose();
            return service.LoadFile(file).CacheKey(key);
        }

        /// <summary>
        /// Load from arbitrary URL if cache hit. Otherwise, download from specified url.
        /// </summary>
        /// <param name="service"></param>
        /// <param name="originalUrl"></param>
        /// <param name="fallbackUrl"></param>
        /// <returns></returns>
        public static TaskParameter LoadAnyDiskCacheOrFallbackUrl(this IImageService service,
                                                                  string originalUrl, string fallbackUrl)
        {
            // The original URL is used only if it is already on disk. Otherwise the fallback goes
            // through the normal cache-or-download path.
            if (originalUrl == null)
                return service.LoadDiskCacheOrUrl(fallbackUrl);
            var parameter = service.LoadUrl(originalUrl);
            var file = parameter.GetDiskCacheAsync().Result;
            if (File.Exists(file))
                return parameter;
            parameter.Dispose();
            return service.LoadDiskCacheOrUrl(fallbackUrl);
        }
    }
}

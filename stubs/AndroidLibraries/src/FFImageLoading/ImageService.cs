// Stand-in for FFImageLoading (Xamarin.FFImageLoading): the image service. A load reads the bytes from
// the URL (through the disk cache, downloading what is missing), the file or the stream, passes them
// through the transformations unchanged, decodes them into a bitmap drawable (kept in a memory
// cache by key) and hands it to the target view.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using FFImageLoading.Cache;
using FFImageLoading.Config;
using FFImageLoading.Drawables;
using FFImageLoading.Work;

namespace FFImageLoading
{
    /// <summary>
    /// Only URL, file and stream loads and cache invalidation are here, while FFImageLoading's
    /// service also loads compiled resources, bundled files and embedded resources.
    /// </summary>
    public interface IImageService
    {
        Configuration Config { get; }
        void Initialize(Configuration configuration);
        TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null);
        TaskParameter LoadFile(string filepath);
        TaskParameter LoadStream(Func<CancellationToken, Task<Stream>> stream);
        void InvalidateMemoryCache();
        Task InvalidateDiskCacheAsync();
        Task InvalidateCacheEntryAsync(string key, CacheType cacheType, bool removeSimilar = false);
    }

    public class ImageService : IImageService
    {
        static readonly Lazy<ImageService> instance = new Lazy<ImageService>(() => new ImageService());

        public static IImageService Instance => instance.Value;

        /// <summary>
        /// This cache has no size limit, so a drawable stays until it is invalidated, while
        /// FFImageLoading's memory cache evicts entries to stay within a size limit.
        /// </summary>
        readonly ConcurrentDictionary<string, SelfDisposingBitmapDrawable> memoryCache = new ConcurrentDictionary<string, SelfDisposingBitmapDrawable>();
        Configuration config;
        HttpClient httpClient;

        public Configuration Config
        {
            get
            {
                if (config == null) Initialize(new Configuration());
                return config;
            }
        }

        public void Initialize(Configuration configuration)
        {
            config = configuration ?? new Configuration();
            httpClient = config.HttpClient ?? new HttpClient { Timeout = TimeSpan.FromSeconds(Math.Max(1, config.HttpReadTimeout)) };
        }

        public TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null) =>
            new TaskParameter(ImageSource.Url, url, null) { CacheDuration = cacheDuration };

        public TaskParameter LoadFile(string filepath) => new TaskParameter(ImageSource.Filepath, filepath, null);

        public TaskParameter LoadStream(Func<CancellationToken, Task<Stream>> stream) => new TaskParameter(ImageSource.Stream, null, stream);

        public void InvalidateMemoryCache() => memoryCache.Clear();

        public Task InvalidateDiskCacheAsync() => Config.DiskCache.ClearAsync();

        public async Task InvalidateCacheEntryAsync(string key, CacheType cacheType, bool removeSimilar = false)
        {
            if (key == null) return;
            if (cacheType == CacheType.Memory || cacheType == CacheType.All)
            {
                foreach (var k in memoryCache.Keys.Where(k => k == key || removeSimilar && k.StartsWith(key + ";", StringComparison.Ordinal)))
                    memoryCache.TryRemove(k, out _);
            }
            if (cacheType == CacheType.Disk || cacheType == CacheType.All)
                await Config.DiskCache.RemoveAsync(Config.MD5Helper.MD5(key)).ConfigureAwait(false);
        }

        /* The loading itself */

        internal async Task<byte[]> LoadBytesAsync(TaskParameter parameters, CancellationToken token)
        {
            switch (parameters.Source)
            {
                case ImageSource.Url:
                    return await LoadUrlBytesAsync(parameters, token).ConfigureAwait(false);
                case ImageSource.Filepath:
                    return await File.ReadAllBytesAsync(parameters.Path, token).ConfigureAwait(false);
                case ImageSource.Stream:
                    using (var stream = await parameters.Stream(token).ConfigureAwait(false))
                    using (var buffer = new MemoryStream())
                    {
                        await stream.CopyToAsync(buffer, token).ConfigureAwait(false);
                        return buffer.ToArray();
                    }
                default:
                    throw new NotSupportedException(parameters.Source.ToString());
            }
        }

        async Task<byte[]> LoadUrlBytesAsync(TaskParameter parameters, CancellationToken token)
        {
            if (string.IsNullOrEmpty(parameters.Path)) throw new ArgumentNullException(nameof(parameters.Path), "No URL to load.");
            var cacheKey = Config.MD5Helper.MD5(parameters.KeyRaw);
            var cached = await Config.DiskCache.GetFilePathAsync(cacheKey).ConfigureAwait(false);
            if (cached != null && File.Exists(cached))
                return await File.ReadAllBytesAsync(cached, token).ConfigureAwait(false);

            if (httpClient == null) Initialize(Config);
            using var headersTimeout = CancellationTokenSource.CreateLinkedTokenSource(token);
            headersTimeout.CancelAfter(TimeSpan.FromSeconds(Math.Max(1, Config.HttpHeadersTimeout)));
            using var response = await httpClient.GetAsync(parameters.Path, HttpCompletionOption.ResponseHeadersRead, headersTimeout.Token).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            var total = (int)(response.Content.Headers.ContentLength ?? -1);
            using var body = await response.Content.ReadAsStreamAsync(token).ConfigureAwait(false);
            using var result = new MemoryStream();
            var chunk = new byte[81920];
            int read;
            while ((read = await body.ReadAsync(chunk, 0, chunk.Length, token).ConfigureAwait(false)) > 0)
            {
                result.Write(chunk, 0, read);
                parameters.OnDownloadProgress?.Invoke(new DownloadProgress((int)result.Length, total));
            }
            var bytes = result.ToArray();
            await Config.DiskCache.AddToSavingQueueIfNotExistsAsync(cacheKey, bytes, parameters.CacheDuration ?? Config.DiskCacheDuration).ConfigureAwait(false);
            return bytes;
        }

        /// <summary>The drawable for the task: from the memory cache, or loaded, passed through the transformations and decoded.</summary>
        internal async Task<SelfDisposingBitmapDrawable> LoadDrawableAsync(TaskParameter parameters, CancellationToken token)
        {
            var key = parameters.Key;
            if (key != null && memoryCache.TryGetValue(key, out var hit)) return hit;
            // Neither the transformations nor the down-sampling change the bitmap, though both
            // enter the key, while FFImageLoading applies them to the decoded image.
            var bytes = await LoadBytesAsync(parameters, token).ConfigureAwait(false);
            token.ThrowIfCancellationRequested();
            // The stand-in decodes PNG pixels; other formats give a bitmap of the picture's size.
            var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            if (bitmap == null)
            {
                var size = ImageHeader.ReadSize(bytes) ?? throw new InvalidDataException($"Not an image: {parameters.Path ?? "stream"}");
                bitmap = Bitmap.CreateBitmap(size.Width, size.Height, Bitmap.Config.Argb8888);
            }
            var drawable = new SelfDisposingBitmapDrawable(bitmap);
            if (key != null) memoryCache[key] = drawable;
            return drawable;
        }

        /// <summary>Runs the task in the background; the result goes to the target, the callbacks are told.</summary>
        internal ImageLoaderTask Run(TaskParameter parameters, Action<SelfDisposingBitmapDrawable> target, bool downloadOnly = false)
        {
            var work = new ImageLoaderTask(parameters);
            // Each load starts at once on its own Task.Run, with no cap on parallel loads and no
            // joining of loads that share a key, unlike FFImageLoading's work scheduler.
            work.Task = Task.Run(async () =>
            {
                try
                {
                    if (downloadOnly)
                    {
                        await LoadBytesAsync(parameters, work.Token).ConfigureAwait(false);
                    }
                    else
                    {
                        var drawable = await LoadDrawableAsync(parameters, work.Token).ConfigureAwait(false);
                        if (!work.IsCancelled) target?.Invoke(drawable);
                    }
                    parameters.OnSuccess?.Invoke();
                }
                catch (Exception ex)
                {
                    work.Exception = ex;
                    if (!work.IsCancelled)
                    {
                        Config.Logger?.Error("Image loading failed: " + (parameters.Path ?? "stream"), ex);
                        parameters.OnError?.Invoke(ex);
                    }
                }
                finally
                {
                    work.IsCompleted = true;
                    parameters.OnFinish?.Invoke(work);
                }
            });
            return work;
        }
    }
}

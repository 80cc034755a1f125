// Stand-in for FFImageLoading (Xamarin.FFImageLoading): its configuration, logger, MD5 helper and
// disk cache. Downloaded images are kept as files "<md5 of key>.<duration in seconds>" in
// DiskCachePath, and an entry older than DiskCacheDuration counts as missing.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using FFImageLoading.Helpers;

namespace FFImageLoading.Helpers
{
    public interface IMiniLogger
    {
        void Debug(string message);
        void Error(string errorMessage);
        void Error(string errorMessage, Exception ex);
    }

    public interface IMD5Helper
    {
        string MD5(string input);
    }

    public class MD5Helper : IMD5Helper
    {
        public string MD5(string input)
        {
            var hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(input ?? string.Empty));
            return string.Concat(hash.Select(b => b.ToString("x2")));
        }
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None,
    }

    public interface IDiskCache
    {
        Task AddToSavingQueueIfNotExistsAsync(string key, byte[] bytes, TimeSpan duration);
        Task<bool> ExistsAsync(string key);
        Task<string> GetFilePathAsync(string key);
        Task RemoveAsync(string key);
        Task ClearAsync();
    }

    /// <summary>One file per entry in the cache folder.</summary>
    public class SimpleDiskCache : IDiskCache
    {
        readonly Func<string> folder;
        readonly Func<TimeSpan> duration;

        public SimpleDiskCache(Func<string> folder, Func<TimeSpan> duration)
        {
            this.folder = folder;
            this.duration = duration;
        }

        string FileFor(string key, TimeSpan d) =>
            Path.Combine(folder(), $"{key}.{d.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture)}");

        public async Task AddToSavingQueueIfNotExistsAsync(string key, byte[] bytes, TimeSpan d)
        {
            Directory.CreateDirectory(folder());
            var file = FileFor(key, d);
            if (await ExistsAsync(key).ConfigureAwait(false)) return;
            var temp = file + ".part";
            await File.WriteAllBytesAsync(temp, bytes).ConfigureAwait(false);
            File.Move(temp, file, true);
        }

        public Task<bool> ExistsAsync(string key) => Task.FromResult(Find(key) != null);

        public Task<string> GetFilePathAsync(string key) => Task.FromResult(Find(key));

        public Task RemoveAsync(string key)
        {
            foreach (var f in Entries(key)) File.Delete(f);
            return Task.CompletedTask;
        }

        public Task ClearAsync()
        {
            if (Directory.Exists(folder())) Directory.Delete(folder(), true);
            return Task.CompletedTask;
        }

        string[] Entries(string key) =>
            Directory.Exists(folder()) ? Directory.GetFiles(folder(), key + ".*").Where(f => !f.EndsWith(".part")).ToArray() : new string[0];

        string Find(string key)
        {
            foreach (var file in Entries(key))
            {
                var seconds = Path.GetExtension(file).TrimStart('.');
                if (!double.TryParse(seconds, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var s)) s = duration().TotalSeconds;
                if (DateTime.UtcNow - File.GetLastWriteTimeUtc(file) <= TimeSpan.FromSeconds(s)) return file;
            }
            return null;
        }
    }
}

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public Configuration()
        {
            DiskCache = new SimpleDiskCache(() => DiskCachePath, () => DiskCacheDuration);
        }

        public TimeSpan DiskCacheDuration { get; set; } = TimeSpan.FromDays(30);
        /// <summary>In the app's cache folder (the temporary folder while there is no application).</summary>
        public string DiskCachePath { get; set; } =
            Path.Combine(Android.App.Application.Context?.CacheDir?.AbsolutePath ?? Path.GetTempPath(), "image_cache");
        public IDiskCache DiskCache { get; set; }
        public IMD5Helper MD5Helper { get; set; } = new MD5Helper();
        public IMiniLogger Logger { get; set; }
        /// <summary>
        /// The loading here ignores these flags, whereas FFImageLoading uses them to animate GIFs,
        /// transform placeholders, clear memory on out-of-memory and fade images in.
        /// </summary>
        public bool AnimateGifs { get; set; } = true;
        public bool TransformPlaceholders { get; set; } = true;
        public bool ClearMemoryCacheOnOutOfMemory { get; set; } = true;
        public bool FadeAnimationEnabled { get; set; } = true;
        /// <summary>Seconds to wait for the response headers.</summary>
        public int HttpHeadersTimeout { get; set; } = 15;
        /// <summary>Seconds to wait for the whole body.</summary>
        public int HttpReadTimeout { get; set; } = 30;
        public System.Net.Http.HttpClient HttpClient { get; set; }
    }
}

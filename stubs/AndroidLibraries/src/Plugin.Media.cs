// Stand-in for Xam.Plugin.Media (CrossMedia): there is no device gallery or camera, so the host picks
// for the user: a pick, or a picture taken with the camera, gives the file the host named in
// CrossMedia.Picked (once), else null.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public class MediaFile : IDisposable
    {
        readonly Func<Stream> streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            this.streamGetter = streamGetter;
        }

        public string Path { get; }

        public Stream GetStream() => streamGetter();

        public void Dispose() { }
    }

    public class PickMediaOptions
    {
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public interface IMedia
    {
        bool IsPickPhotoSupported { get; }
        bool IsPickVideoSupported { get; }
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
        Task<MediaFile> PickVideoAsync();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    using Plugin.Media.Abstractions;

    public static class CrossMedia
    {
        static readonly Lazy<IMedia> implementation = new Lazy<IMedia>(() => new MediaImplementation());

        public static bool IsSupported => true;

        public static IMedia Current => implementation.Value;

        /// <summary>The file the user picks in the gallery or takes with the camera next; null gives nothing.</summary>
        public static string Picked { get; set; }

        static Task<MediaFile> Pick()
        {
            var path = Picked;
            Picked = null;
            return Task.FromResult(path == null ? null : new MediaFile(path, () => File.OpenRead(path)));
        }

        sealed class MediaImplementation : IMedia
        {
            public bool IsPickPhotoSupported => true;
            public bool IsPickVideoSupported => true;
            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Pick();
            public Task<MediaFile> PickVideoAsync() => Pick();
            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Pick();
        }
    }
}

// Stand-in for Xam.Plugin.Media (CrossMedia): picking or taking pictures and videos needs a device
// gallery and camera, so nothing is ever picked and the calls give null.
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

        sealed class MediaImplementation : IMedia
        {
            public bool IsPickPhotoSupported => false;
            public bool IsPickVideoSupported => false;
            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult<MediaFile>(null);
            public Task<MediaFile> PickVideoAsync() => Task.FromResult<MediaFile>(null);
            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult<MediaFile>(null);
        }
    }
}

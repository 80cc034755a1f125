// Stand-in for FFImageLoading (Xamarin.FFImageLoading): the load description (TaskParameter) with its
// fluent settings and keys, the scheduled work, targets, drawables, transformations (which pass the
// image through unchanged) and the calls that start a load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using FFImageLoading.Drawables;
using FFImageLoading.Targets;
using FFImageLoading.Work;

namespace FFImageLoading.Work
{
    public enum ImageSource
    {
        Filepath,
        Url,
        ApplicationBundle,
        CompiledResource,
        Stream,
        EmbeddedResource,
    }

    public struct DownloadProgress
    {
        public DownloadProgress(int current, int total)
        {
            Current = current;
            Total = total;
        }

        public int Current { get; }
        public int Total { get; }
    }

    /// <summary>
    /// This interface holds only a key, while FFImageLoading's also has a Transform method that
    /// changes the bitmap, so no transformation here ever touches the image.
    /// </summary>
    public interface ITransformation
    {
        string Key { get; }
    }

    public interface IScheduledWork
    {
        bool IsCancelled { get; }
        bool IsCompleted { get; }
        void Cancel();
    }

    public sealed class ImageLoaderTask : IScheduledWork
    {
        readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        internal ImageLoaderTask(TaskParameter parameters) { Parameters = parameters; }

        public TaskParameter Parameters { get; }
        internal Task Task { get; set; }
        internal CancellationToken Token => cancellation.Token;
        public Exception Exception { get; internal set; }
        public bool IsCancelled => cancellation.IsCancellationRequested;
        public bool IsCompleted { get; internal set; }
        public void Cancel() => cancellation.Cancel();
    }

    public class TaskParameter : IDisposable
    {
        readonly List<ITransformation> transformations = new List<ITransformation>();
        string customCacheKey;

        internal TaskParameter(ImageSource source, string path, Func<CancellationToken, Task<Stream>> stream)
        {
            Source = source;
            Path = path;
            Stream = stream;
        }

        public ImageSource Source { get; }
        public string Path { get; }
        public Func<CancellationToken, Task<Stream>> Stream { get; }
        public TimeSpan? CacheDuration { get; internal set; }
        public IReadOnlyList<ITransformation> Transformations => transformations;
        public int DownSampleWidth { get; private set; }
        public int DownSampleHeight { get; private set; }
        public bool? FadeAnimationEnabled { get; private set; }
        public Action<Exception> OnError { get; private set; }
        public Action<IScheduledWork> OnFinish { get; private set; }
        public Action OnSuccess { get; private set; }
        public Action<DownloadProgress> OnDownloadProgress { get; private set; }

        /// <summary>The key of the source alone: the custom key, or the path; a stream without a key has none.</summary>
        public string KeyRaw => customCacheKey ?? Path;

        /// <summary>The raw key with the transformations and the down-sampling the task applies.</summary>
        public string Key
        {
            get
            {
                var raw = KeyRaw;
                if (raw == null) return null;
                var key = raw;
                if (transformations.Count > 0) key += ";" + string.Join(";", transformations.Select(t => t.Key));
                if (DownSampleWidth > 0 || DownSampleHeight > 0) key += $";downsample({DownSampleWidth}x{DownSampleHeight})";
                return key;
            }
        }

        public TaskParameter Transform(ITransformation transformation)
        {
            if (transformation != null) transformations.Add(transformation);
            return this;
        }

        public TaskParameter Transform(IEnumerable<ITransformation> list)
        {
            foreach (var t in list ?? Enumerable.Empty<ITransformation>()) Transform(t);
            return this;
        }

        public TaskParameter DownSample(int width = 0, int height = 0, bool? allowUpscale = null)
        {
            // The sizes only go into the key, so the bitmap keeps its full size and allowUpscale
            // is ignored, while FFImageLoading decodes the image down to the size asked for.
            DownSampleWidth = Math.Max(0, width);
            DownSampleHeight = Math.Max(0, height);
            return this;
        }

        public TaskParameter FadeAnimation(bool enabled, bool? enabledOnCachedImages = null, int? duration = null)
        {
            // Only the flag is kept, so no fade runs and the other two arguments are ignored,
            // while FFImageLoading fades the image in.
            FadeAnimationEnabled = enabled;
            return this;
        }

        public TaskParameter CacheKey(string key)
        {
            customCacheKey = key;
            return this;
        }

        public TaskParameter Error(Action<Exception> action)
        {
            OnError = action;
            return this;
        }

        public TaskParameter Finish(Action<IScheduledWork> action)
        {
            OnFinish = action;
            return this;
        }

        public TaskParameter Success(Action action)
        {
            OnSuccess = action;
            return this;
        }

        public TaskParameter DownloadProgress(Action<DownloadProgress> action)
        {
            OnDownloadProgress = action;
            return this;
        }

        /* Starting the load */

        static ImageService Service => (ImageService)ImageService.Instance;

        /// <summary>Loads the image and shows it in the view.</summary>
        public IScheduledWork Into(ImageView imageView) => Service.Run(this, new ImageViewTarget(imageView).Set);

        /// <summary>Loads the image into the caches without showing it.</summary>
        public void Preload() => Service.Run(this, null);

        public Task PreloadAsync() => Wait(Service.Run(this, null));

        /// <summary>Downloads the image into the disk cache only.</summary>
        public Task DownloadOnlyAsync() => Wait(Service.Run(this, null, downloadOnly: true));

        public async Task<SelfDisposingBitmapDrawable> AsBitmapDrawableAsync()
        {
            var target = new BitmapTarget();
            await Wait(Service.Run(this, target.Set)).ConfigureAwait(false);
            return target.BitmapDrawable;
        }

        static async Task Wait(ImageLoaderTask work)
        {
            await work.Task.ConfigureAwait(false);
            if (work.Exception != null) throw work.Exception;
        }

        public void Dispose()
        {
            OnError = null;
            OnFinish = null;
            OnSuccess = null;
            OnDownloadProgress = null;
        }
    }

    /// <summary>A loader for a target: its keys are the task's.</summary>
    public class PlatformImageLoaderTask<TImageContainer> : IDisposable where TImageContainer : class
    {
        readonly TaskParameter parameters;

        /// <summary>
        /// The service argument is ignored and this class loads nothing, while in FFImageLoading
        /// this is the class that runs the load for its target.
        /// </summary>
        public PlatformImageLoaderTask(ITarget target, TaskParameter parameters, IImageService imageService)
        {
            Target = target;
            this.parameters = parameters;
        }

        public ITarget Target { get; }
        public string Key => parameters.Key;
        public string KeyRaw => parameters.KeyRaw;

        public void Dispose() { }
    }
}

namespace FFImageLoading.Targets
{
    public interface ITarget
    {
        void Set(SelfDisposingBitmapDrawable image);
    }

    /// <summary>A target that keeps the drawable it gets.</summary>
    public class BitmapTarget : ITarget
    {
        public SelfDisposingBitmapDrawable BitmapDrawable { get; private set; }
        public void Set(SelfDisposingBitmapDrawable image) => BitmapDrawable = image;
    }

    /// <summary>A target that shows the drawable in an image view.</summary>
    public class ImageViewTarget : ITarget
    {
        readonly WeakReference<ImageView> view;

        public ImageViewTarget(ImageView view) { this.view = new WeakReference<ImageView>(view); }

        public void Set(SelfDisposingBitmapDrawable image)
        {
            if (view.TryGetTarget(out var v)) v.SetImageDrawable(image);
        }
    }
}

namespace FFImageLoading.Drawables
{
    public interface ISelfDisposingBitmapDrawable
    {
        Bitmap Bitmap { get; }
    }

    /// <summary>
    /// This is a plain bitmap drawable with no count of where it is shown or cached, so it never
    /// recycles its bitmap, unlike FFImageLoading's class.
    /// </summary>
    public class SelfDisposingBitmapDrawable : BitmapDrawable, ISelfDisposingBitmapDrawable
    {
        public SelfDisposingBitmapDrawable(Bitmap bitmap) : base(bitmap)
        {
        }
    }
}

namespace FFImageLoading.Transformations
{
    [Flags]
    public enum CornerTransformType
    {
        TopLeftCut = 0x1,
        TopRightCut = 0x2,
        BottomLeftCut = 0x4,
        BottomRightCut = 0x8,
        TopLeftRounded = 0x10,
        TopRightRounded = 0x20,
        BottomLeftRounded = 0x40,
        BottomRightRounded = 0x80,
        AllCut = TopLeftCut | TopRightCut | BottomLeftCut | BottomRightCut,
        LeftCut = TopLeftCut | BottomLeftCut,
        RightCut = TopRightCut | BottomRightCut,
        TopCut = TopLeftCut | TopRightCut,
        BottomCut = BottomLeftCut | BottomRightCut,
        AllRounded = TopLeftRounded | TopRightRounded | BottomLeftRounded | BottomRightRounded,
        LeftRounded = TopLeftRounded | BottomLeftRounded,
        RightRounded = TopRightRounded | BottomRightRounded,
        TopRounded = TopLeftRounded | TopRightRounded,
        BottomRounded = BottomLeftRounded | BottomRightRounded,
    }

    /// <summary>Rounds or cuts the corners; here the image passes through as it is, only the key tells the shape.</summary>
    public class CornersTransformation : Work.ITransformation
    {
        public CornersTransformation(double cornersSize, CornerTransformType cornersTransformType = CornerTransformType.AllRounded)
        {
            CornersSize = cornersSize;
            CornersTransformType = cornersTransformType;
        }

        public double CornersSize { get; }
        public CornerTransformType CornersTransformType { get; }

        public string Key => $"CornersTransformation,size={CornersSize.ToString(System.Globalization.CultureInfo.InvariantCulture)},type={CornersTransformType}";
    }
}

namespace FFImageLoading.Views
{
    /// <summary>An image view that FFImageLoading loads into; a plain image view here.</summary>
    public class ImageViewAsync : ImageView
    {
        public ImageViewAsync(Android.Content.Context context) : base(context) { }
        public ImageViewAsync(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace FFImageLoading.Args
{
    public class FinishEventArgs : EventArgs
    {
        public FinishEventArgs(IScheduledWork scheduledWork) { ScheduledWork = scheduledWork; }
        public IScheduledWork ScheduledWork { get; }
    }
}

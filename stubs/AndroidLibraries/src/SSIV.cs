// Stand-in for SSIV (the subsampling scale image view's binding): a zoomable view for large pictures;
// it keeps the image source it is given and its scale limits, and draws nothing.
using Android.Content;
using Android.Util;
using Android.Views;

namespace SSIV
{
    public class ImageSource : Java.Lang.Object
    {
        ImageSource(Android.Net.Uri uri) { Uri = uri; }

        public Android.Net.Uri Uri { get; }

        /// <summary>A source from a URI or a file path (a path without a scheme is a file).</summary>
        public static ImageSource InvokeUri(string uri) =>
            new ImageSource(Android.Net.Uri.Parse(uri != null && uri.StartsWith("/") ? "file://" + uri : uri));

        public static ImageSource InvokeUri(Android.Net.Uri uri) => new ImageSource(uri);
    }

    public class SubsamplingScaleImageView : View
    {
        public SubsamplingScaleImageView(Context context) : base(context) { }
        public SubsamplingScaleImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ImageSource Image { get; private set; }

        public float MaxScale { get; set; } = 2f;

        public void SetImage(ImageSource imageSource) => Image = imageSource;
    }
}

// Stand-in for ZXing.Net.Mobile's Android part (ZXing.Mobile) and ZXing.Net's Android build: the
// camera scanner, the writer that renders a barcode into an Android bitmap, and the non-generic reader
// of the Android build. The codes themselves are the served ZXing.Net package's.
// Scanning needs a camera, which this machine doesn't have: Scan gives null (nothing scanned). The
// renderer paints the code's modules into the stand-in bitmap's pixels.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.Views;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
    }

    public class MobileBarcodeScanner
    {
        public static Application Application { get; private set; }

        public static void Initialize(Application application) => Application = application;

        public bool UseCustomOverlay { get; set; }

        public View CustomOverlay { get; set; }

        public bool IsTorchOn { get; private set; }

        public void ToggleTorch() => IsTorchOn = !IsTorchOn;

        public Task<Result> Scan(MobileBarcodeScanningOptions options) => Task.FromResult<Result>(null);
    }

    /// <summary>Writes a barcode into an Android bitmap through the renderer set.</summary>
    public class BarcodeWriter : BarcodeWriter<Bitmap>
    {
        public BarcodeWriter()
        {
            Renderer = new BitmapRenderer();
        }
    }

    public class BitmapRenderer : IBarcodeRenderer<Bitmap>
    {
        public Color Foreground { get; set; } = Color.Black;

        public Color Background { get; set; } = Color.White;

        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content) => Render(matrix, format, content, null);

        /// <summary>One pixel per module, in the foreground colour where the module is set.</summary>
        public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            int width = matrix.Width, height = matrix.Height;
            var pixels = new int[width * height];
            int on = Foreground.ToArgb(), off = Background.ToArgb();
            for (var y = 0; y < height; y++)
                for (var x = 0; x < width; x++)
                    pixels[y * width + x] = matrix[x, y] ? on : off;
            var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            bitmap.SetPixels(pixels, 0, width, 0, 0, width, height);
            return bitmap;
        }
    }
}

namespace ZXing
{
    /// <summary>The reader of ZXing.Net's Android build: it decodes luminance sources made from bitmaps.</summary>
    public class BarcodeReader : BarcodeReaderGeneric
    {
    }
}

namespace ZXing.Net.Mobile.Android.PermissionsHandler
{
    /// <summary>The scanner's camera permission requests: on this machine permissions are granted, so there is nothing to answer.</summary>
    public static class PermissionsHandler
    {
    }
}

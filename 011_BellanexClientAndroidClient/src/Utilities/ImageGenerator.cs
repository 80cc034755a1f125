/*
 * Draws the bitmaps used for sharing and for group avatars: QR-code cards for a person, a school
 * or a chat group, and composite avatars made by tiling several images. Each card method encodes
 * the url with GenerateBarcode and stamps the app icon into its center with WatermarkBarcode. It
 * then paints a 600×800 white card with a 100×100 avatar at top left, the ellipsized name beside
 * it, the code below and an expiration line at the bottom. The methods ending in Default draw a
 * tinted bundled vector icon as the avatar, while the async ones download it with FFImageLoading.
 * Group avatars go from urls to loaded drawables to a layout chosen by how many survive.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Text;
using FFImageLoading;
using FFImageLoading.Drawables;
using FFImageLoading.Transformations;

using ZXing.Common;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using ZXing.Mobile;

using Bellanex.ChatClient.VM;

namespace Bellanex.Client.AndroidClient.Utilities
{
    /// <summary>
    /// Holds no per-call state; the only shared members are the three read-only color properties,
    /// so every call builds its own bitmaps, canvases and paints.
    /// </summary>
    internal static class ImageGenerator
    {
        /// <summary>
        /// Renders the url as a 600×600 QR code through ZXing. Error correction level H is the
        /// highest QR level and can recover roughly 30% of the symbol, which is why the app icon
        /// can later be painted over the middle and the code still reads. The 600-pixel width
        /// equals the card width, so the card draws it at x = 0 without scaling.
        /// </summary>
        private static Bitmap GenerateBarcode(string link)
        {
            BarcodeWriter barcodeWriter = new BarcodeWriter()
            {
                Format = ZXing.BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions()
                {
                    ErrorCorrection = ErrorCorrectionLevel.H,
                    PureBarcode = true,
                    Width = 600,
                    Height = 600,
                },
                Renderer = new BitmapRenderer()
                {
                    Background = BarcodeBackground,
                },
            };
            // Write encodes the text and hands the matrix to the BitmapRenderer, so the result is
            // an Android Bitmap whose background is BarcodeBackground.
            return barcodeWriter.Write(link);
        }

        /// <summary>
        /// Paints the app icon at the exact center of the barcode by drawing into the bitmap it is
        /// given, so callers keep using that same bitmap afterwards.
        /// </summary>
        private static void WatermarkBarcode(Context context, Bitmap barcode)
        {
            var appIcon = AppHelpers.BitmapFromAppIcon(context);
            // With no icon available the barcode is left as it is and stays a plain QR code.
            if (appIcon == null)
            {
                return;
            }

            // The icon is centered by halving the leftover space: a 144-pixel icon on the
            // 600-pixel code gives (600 − 144) / 2 = 228 on each axis. Dividing by 2f keeps the
            // half pixel for odd differences, e.g. 455 / 2f = 227.5.
            var left = barcode.Width - appIcon.Width;
            var top = barcode.Height - appIcon.Height;
            // The canvas writes straight into the barcode's pixels and draws the icon at its own
            // size, with bitmap filtering on.
            var canvas = new Canvas(barcode);
            canvas.DrawBitmap(appIcon, left / 2f, top / 2f, new Paint(PaintFlags.FilterBitmap));
        }

        /// <summary>
        /// Transparent, so on a card the white fill shows between the modules, and a barcode
        /// returned on its own keeps a see-through background.
        /// </summary>
        private static Color BarcodeBackground { get; } = Color.Transparent;
        /// <summary>
        /// Fill color for the whole 600×800 card, painted before anything else.
        /// </summary>
        private static Color CardBackground { get; } = Color.White;

        /// <summary>
        /// Builds a person card without network access by using the bundled disabled-avatar vector
        /// tinted with colorAccent. Layout in the 600×800 card: avatar in (50,50)–(150,150), name
        /// centered on x = 350, barcode filling y 150–750, expiration text centered on x = 300 with
        /// its baseline at y = 750.
        /// </summary>
        public static Bitmap VCardForPersonDefault(Context context, UserInfo user, string url, DateTime? expiration = null)
        {
            // Without a user there is nothing to put on a card, so the caller gets only the
            // watermarked 600×600 barcode; results therefore differ in size depending on this
            // argument.
            if (user == null)
            {
                var result = GenerateBarcode(url);
                WatermarkBarcode(context, result);
                return result;
            }

            // Avatar
            var avatar = UIHelpers.TintVectorDrawable(context, Resource.Drawable.ic_avatar_disabled_36dp, Resource.Color.colorAccent);

            // Barcode
            var barcodeBitmap = GenerateBarcode(url);
            // The watermark goes into the barcode bitmap before it is copied onto the card, so the
            // icon lands at the barcode's center (300, 450 on the card) rather than the card's.
            WatermarkBarcode(context, barcodeBitmap);

            // Canvas
            var card = Bitmap.CreateBitmap(600, 800, Bitmap.Config.Argb8888);
            // Every later draw in this method writes into card through this canvas.
            var canvas = new Canvas(card);

            // Background
            var backgroundPaint = new Paint() { Color = CardBackground };
            backgroundPaint.SetStyle(Paint.Style.Fill);
            // DrawPaint covers the whole canvas, giving an opaque white base under the transparent
            // barcode background.
            canvas.DrawPaint(backgroundPaint);

            // Avatar
            avatar.SetBounds(50, 50, 150, 150);
            // A drawable paints into its bounds, so SetBounds scales the avatar to exactly 100×100
            // whatever its natural size.
            avatar.Draw(canvas);

            // Name
            var namePaint = new TextPaint()
            {
                Color = Color.Black,
                TextAlign = Paint.Align.Center,
                TextSize = 36,
                AntiAlias = true,
            };
            // The display name comes from the client's lookup by uid; a null result falls back to
            // a localized unknown label.
            var displayName = Main.Client.GetUserDisplayName(user.Uid) ?? context.GetString(Resource.String.text_unknown);
            // Ellipsize cuts the text at the end to fit 350 pixels at this paint's 36-pixel size.
            // Centered on x = 350 it spans at most 175–525, clearing the avatar's right edge at
            // 150 and the card's edge at 600.
            displayName = TextUtils.Ellipsize(displayName, namePaint, 350, TextUtils.TruncateAt.End);
            // With center alignment the x coordinate is the middle of the text and 112.5 is its
            // baseline, placing the line beside the avatar, whose vertical middle is at 100.
            canvas.DrawText(displayName, 350, 112.5f, namePaint);

            // Barcode
            canvas.DrawBitmap(barcodeBitmap, 0, 150, new Paint(PaintFlags.FilterBitmap));

            // Expiration
            var expirationPaint = new TextPaint()
            {
                Color = Color.Gray,
                TextAlign = Paint.Align.Center,
                TextSize = 28,
                AntiAlias = true,
            };
            // A null expiration prints the localized "never" text instead of a date.
            if (expiration == null)
            {
                canvas.DrawText(context.GetString(Resource.String.text_expiration_never), 300, 750, expirationPaint);
            }
            else
            {
                // The date is converted with ToLocalTime, which treats a DateTime of unspecified
                // kind as UTC and leaves a Local one unchanged. It is formatted as yyyy/MM/dd with
                // the invariant culture, so the slashes and digits do not follow the device
                // locale, and is then substituted into the expiration_due string.
                canvas.DrawText(context.GetString(Resource.String.text_expiration_due, expiration?.ToLocalTime().ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture)), 300, 750, expirationPaint);
            }

            // The caller receives the new card bitmap; the barcode bitmap was only a source for
            // the copy drawn onto it.
            return card;
        }

        /// <summary>
        /// Same card as VCardForPersonDefault, but the avatar is downloaded from the user's avatar
        /// uri. The loader cuts all four corners by 10 and turns fade animation off, and
        /// AsBitmapDrawableAsync returns a drawable the canvas can paint. ConfigureAwait(false)
        /// lets the drawing that follows run on whichever thread finishes the load, not necessarily
        /// the calling one.
        /// </summary>
        public static async Task<Bitmap> VCardForPerson(Context context, UserInfo user, string url, DateTime? expiration = null)
        {
            // Checked before the download, so a null user costs no network request.
            if (user == null)
            {
                var result = GenerateBarcode(url);
                WatermarkBarcode(context, result);
                return result;
            }

            // Avatar
            var avatar = await ImageService.Instance.LoadUrl(user.AvatarUri)
                .Transform(new CornersTransformation(10, CornerTransformType.AllCut))
                .FadeAnimation(false, false, 0)
                .AsBitmapDrawableAsync()
                .ConfigureAwait(false);

            // Barcode
            var barcodeBitmap = GenerateBarcode(url);
            WatermarkBarcode(context, barcodeBitmap);

            // Canvas
            var card = Bitmap.CreateBitmap(600, 800, Bitmap.Config.Argb8888);
            var canvas = new Canvas(card);

            // Background
            var backgroundPaint = new Paint() { Color = CardBackground };
            backgroundPaint.SetStyle(Paint.Style.Fill);
            canvas.DrawPaint(backgroundPaint);

            // Avatar
            avatar.SetBounds(50, 50, 150, 150);
            // The downloaded image is scaled into the same 100×100 square as the bundled icon.
            avatar.Draw(canvas);

            // Name
            var namePaint = new TextPaint()
            {
                Color = Color.Black,
                TextAlign = Paint.Align.Center,
                TextSize = 36,
                AntiAlias = true,
            };
            // Name lookup and fallback work as in VCardForPersonDefault.
            var displayName = Main.Client.GetUserDisplayName(user.Uid) ?? context.GetString(Resource.String.text_unknown);
            displayName = TextUtils.Ellipsize(displayName, namePaint, 350, TextUtils.TruncateAt.End);
            canvas.DrawText(displayName, 350, 112.5f, namePaint);

            // Barcode
            canvas.DrawBitmap(barcodeBitmap, 0, 150, new Paint(PaintFlags.FilterBitmap));

            // Expiration
            var expirationPaint = new TextPaint()
            {
                Color = Color.Gray,
                TextAlign = Paint.Align.Center,
                TextSize = 28,
                AntiAlias = true,
            };
            if (expiration == null)
            {
                canvas.DrawText(context.GetString(Resource.String.text_expiration_never), 300, 750, expirationPaint);
            }
            else
            {
                canvas.DrawText(context.GetString(Resource.String.text_expiration_due, expiration?.ToLocalTime().ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture)), 300, 750, expirationPaint);
            }

            return card;
        }

        /// <summary>
        /// School card drawn offline with the bundled school icon tinted with colorAccent; the
        /// layout matches the person cards.
        /// </summary>
        public static Bitmap VCardForSchoolDefault(Context context, School school, string url, DateTime? expiration = null)
        {
            // A null school yields only the watermarked barcode, as in the person methods.
            if (school == null)
            {
                var result = GenerateBarcode(url);
                WatermarkBarcode(context, result);
                return result;
            }

            // Avatar
            var avatar = UIHelpers.TintVectorDrawable(context, Resource.Drawable.ic_school_36dp, Resource.Color.colorAccent);

            // Barcode
            var barcodeBitmap = GenerateBarcode(url);
            WatermarkBarcode(context, barcodeBitmap);

            // Canvas
            var card = Bitmap.CreateBitmap(600, 800, Bitmap.Config.Argb8888);
            var canvas = new Canvas(card);

            // Background
            var backgroundPaint = new Paint() { Color = CardBackground };
            backgroundPaint.SetStyle(Paint.Style.Fill);
            canvas.DrawPaint(backgroundPaint);

            // Avatar
            avatar.SetBounds(50, 50, 150, 150);
            avatar.Draw(canvas);

            // Name
            var namePaint = new TextPaint()
            {
                Color = Color.Black,
                TextAlign = Paint.Align.Center,
                TextSize = 36,
                AntiAlias = true,
            };
            // Takes the school's own display name; a null name falls back to the school-specific
            // unknown label, not the generic one used for people and groups.
            var displayName = school.DisplayName ?? context.GetString(Resource.String.text_unknown_school);
            displayName = TextUtils.Ellipsize(displayName, namePaint, 350, TextUtils.TruncateAt.End);
            canvas.DrawText(displayName, 350, 112.5f, namePaint);

            // Barcode
            canvas.DrawBitmap(barcodeBitmap, 0, 150, new Paint(PaintFlags.FilterBitmap));

            // Expiration
            var expirationPaint = new TextPaint()
            {
                Color = Color.Gray,
                TextAlign = Paint.Align.Center,
                TextSize = 28,
                AntiAlias = true,
            };
            if (expiration == null)
            {
                canvas.DrawText(context.GetString(Resource.String.text_expiration_never), 300, 750, expirationPaint);
            }
            else
            {
                canvas.DrawText(context.GetString(Resource.String.text_expiration_due, expiration?.ToLocalTime().ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture)), 300, 750, expirationPaint);
            }

            return card;
        }

        /// <summary>
        /// School card whose avatar is downloaded from the school's Avatar url with the same corner
        /// cut and load options as VCardForPerson.
        /// </summary>
        public static async Task<Bitmap> VCardForSchool(Context context, School school, string url, DateTime? expiration = null)
        {
            // Returns before any download when there is no school.
            if (school == null)
            {
                var result = GenerateBarcode(url);
                WatermarkBarcode(context, result);
                return result;
            }

            // Avatar
            var avatar = await ImageService.Instance.LoadUrl(school.Avatar)
                .Transform(new CornersTransformation(10, CornerTransformType.AllCut))
                .FadeAnimation(false, false, 0)
                .AsBitmapDrawableAsync()
                .ConfigureAwait(false);

            // Barcode
            var barcodeBitmap = GenerateBarcode(url);
            WatermarkBarcode(context, barcodeBitmap);

            // Canvas
            var card = Bitmap.CreateBitmap(600, 800, Bitmap.Config.Argb8888);
            var canvas = new Canvas(card);

            // Background
            var backgroundPaint = new Paint() { Color = CardBackground };
            backgroundPaint.SetStyle(Paint.Style.Fill);
            canvas.DrawPaint(backgroundPaint);

            // Avatar
            avatar.SetBounds(50, 50, 150, 150);
            avatar.Draw(canvas);

            // Name
            var namePaint = new TextPaint()
            {
                Color = Color.Black,
                TextAlign = Paint.Align.Center,
                TextSize = 36,
                AntiAlias = true,
            };
            // Same name source and fallback as VCardForSchoolDefault.
            var displayName = school.DisplayName ?? context.GetString(Resource.String.text_unknown_school);
            displayName = TextUtils.Ellipsize(displayName, namePaint, 350, TextUtils.TruncateAt.End);
            canvas.DrawText(displayName, 350, 112.5f, namePaint);

            // Barcode
            canvas.DrawBitmap(barcodeBitmap, 0, 150, new Paint(PaintFlags.FilterBitmap));

            // Expiration
            var expirationPaint = new TextPaint()
            {
                Color = Color.Gray,
                TextAlign = Paint.Align.Center,
                TextSize = 28,
                AntiAlias = true,
            };
            if (expiration == null)
            {
                canvas.DrawText(context.GetString(Resource.String.text_expiration_never), 300, 750, expirationPaint);
            }
            else
            {
                canvas.DrawText(context.GetString(Resource.String.text_expiration_due, expiration?.ToLocalTime().ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture)), 300, 750, expirationPaint);
            }

            return card;
        }

        /// <summary>
        /// Group card whose avatar is downloaded from the group's Avatar url; apart from the name
        /// source it draws the same layout as the other async card methods.
        /// </summary>
        public static async Task<Bitmap> VCardForGroup(Context context, ChatGroupInfo group, string url, DateTime? expiration = null)
        {
            // A null group gives only the watermarked barcode, with no download.
            if (group == null)
            {
                var result = GenerateBarcode(url);
                WatermarkBarcode(context, result);
                return result;
            }

            // Avatar
            var avatar = await ImageService.Instance.LoadUrl(group.Avatar)
                .Transform(new CornersTransformation(10, CornerTransformType.AllCut))
                .FadeAnimation(false, false, 0)
                .AsBitmapDrawableAsync()
                .ConfigureAwait(false);

            // Barcode
            var barcodeBitmap = GenerateBarcode(url);
            WatermarkBarcode(context, barcodeBitmap);

            // Canvas
            var card = Bitmap.CreateBitmap(600, 800, Bitmap.Config.Argb8888);
            var canvas = new Canvas(card);

            // Background
            var backgroundPaint = new Paint() { Color = CardBackground };
            backgroundPaint.SetStyle(Paint.Style.Fill);
            canvas.DrawPaint(backgroundPaint);

            // Avatar
            avatar.SetBounds(50, 50, 150, 150);
            avatar.Draw(canvas);

            // Name
            var namePaint = new TextPaint()
            {
                Color = Color.Black,
                TextAlign = Paint.Align.Center,
                TextSize = 36,
                AntiAlias = true,
            };
            // Uses the group's OriginalName, falling back to the generic unknown label when it is
            // null.
            var displayName = group.OriginalName ?? context.GetString(Resource.String.text_unknown);
            displayName = TextUtils.Ellipsize(displayName, namePaint, 350, TextUtils.TruncateAt.End);
            canvas.DrawText(displayName, 350, 112.5f, namePaint);

            // Barcode
            canvas.DrawBitmap(barcodeBitmap, 0, 150, new Paint(PaintFlags.FilterBitmap));

            // Expiration
            var expirationPaint = new TextPaint()
            {
                Color = Color.Gray,
                TextAlign = Paint.Align.Center,
                TextSize = 28,
                AntiAlias = true,
            };
            if (expiration == null)
            {
                canvas.DrawText(context.GetString(Resource.String.text_expiration_never), 300, 750, expirationPaint);
            }
            else
            {
                canvas.DrawText(context.GetString(Resource.String.text_expiration_due, expiration?.ToLocalTime().ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture)), 300, 750, expirationPaint);
            }

            return card;
        }

        /// <summary>
        /// Offline group card using the bundled group icon tinted with colorAccent in place of a
        /// downloaded avatar.
        /// </summary>
        public static Bitmap VCardForGroupDefault(Context context, ChatGroupInfo group, string url, DateTime? expiration = null)
        {
            // Same null handling as the other card methods.
            if (group == null)
            {
                var result = GenerateBarcode(url);
                WatermarkBarcode(context, result);
                return result;
            }

            // Avatar
            var avatar = UIHelpers.TintVectorDrawable(context, Resource.Drawable.ic_group_36dp, Resource.Color.colorAccent);

            // Barcode
            var barcodeBitmap = GenerateBarcode(url);
            WatermarkBarcode(context, barcodeBitmap);

            // Canvas
            var card = Bitmap.CreateBitmap(600, 800, Bitmap.Config.Argb8888);
            var canvas = new Canvas(card);

            // Background
            var backgroundPaint = new Paint() { Color = CardBackground };
            backgroundPaint.SetStyle(Paint.Style.Fill);
            canvas.DrawPaint(backgroundPaint);

            // Avatar
            avatar.SetBounds(50, 50, 150, 150);
            avatar.Draw(canvas);

            // Name
            var namePaint = new TextPaint()
            {
                Color = Color.Black,
                TextAlign = Paint.Align.Center,
                TextSize = 36,
                AntiAlias = true,
            };
            // Name source and fallback match VCardForGroup.
            var displayName = group.OriginalName ?? context.GetString(Resource.String.text_unknown);
            displayName = TextUtils.Ellipsize(displayName, namePaint, 350, TextUtils.TruncateAt.End);
            canvas.DrawText(displayName, 350, 112.5f, namePaint);

            // Barcode
            canvas.DrawBitmap(barcodeBitmap, 0, 150, new Paint(PaintFlags.FilterBitmap));

            // Expiration
            var expirationPaint = new TextPaint()
            {
                Color = Color.Gray,
                TextAlign = Paint.Align.Center,
                TextSize = 28,
                AntiAlias = true,
            };
            if (expiration == null)
            {
                canvas.DrawText(context.GetString(Resource.String.text_expiration_never), 300, 750, expirationPaint);
            }
            else
            {
                canvas.DrawText(context.GetString(Resource.String.text_expiration_due, expiration?.ToLocalTime().ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture)), 300, 750, expirationPaint);
            }

            return card;
        }

        /// <summary>
        /// Opaque light gray (217,217,217, alpha 255) that fills the composite avatar, showing in
        /// the margins and gaps around the tiles.
        /// </summary>
        private static Color AvatarBackground { get; } = new Color(217, 217, 217, 255);

        /// <summary>
        /// Loads each url in turn, awaiting one at a time, then builds the composite from whatever
        /// loaded. Any failure, including an empty or null url, leaves a null in that slot, so one
        /// bad url never fails the whole avatar. Order is kept: with five urls and the second
        /// failing, the remaining four go to the 2×2 layout in their original order.
        /// </summary>
        public static async Task<Bitmap> GroupAvatarFromImages(params string[] urls)
        {
            var images = new BitmapDrawable[urls.Length];
            for (var i = 0; i < urls.Length; i++)
            {
                try
                {
                    var url = urls[i];
                    // An empty url is turned into an exception so it takes the same catch path as
                    // a failed download.
                    if (string.IsNullOrEmpty(url))
                    {
                        throw new InvalidOperationException();
                    }

                    var image = await ImageService.Instance.LoadUrl(url)
                        .Transform(new CornersTransformation(10, CornerTransformType.AllCut))
                        .FadeAnimation(false, false, 0)
                        .AsBitmapDrawableAsync()
                        .ConfigureAwait(false);
                    images[i] = image;
                }
                catch
                {
                    images[i] = null;
                }
            }

            // Filtering nulls lets the count decide the layout; if nothing loaded the array is
            // empty and the result is null.
            return GroupAvatarFromImages(images.Where(x => x != null).ToArray());
        }

        /// <summary>
        /// Chooses a layout by image count. Zero gives null, one gives that image's bitmap as is,
        /// and two to nine give a 512×512 tiled bitmap. More than nine uses only the first nine.
        /// </summary>
        public static Bitmap GroupAvatarFromImages(params BitmapDrawable[] images)
        {
            switch (images.Length)
            {
            case 0:
                return null;
            case 1:
                // Returns the drawable's own Bitmap rather than a new 512 square, so there is no
                // gray background and the size is whatever was loaded.
                return images[0].Bitmap;
            case 2:
                return GroupAvatarFrom2Images(images[0], images[1]);
            case 3:
                return GroupAvatarFrom3Images(images[0], images[1], images[2]);
            case 4:
                return GroupAvatarFrom4Images(images[0], images[1], images[2], images[3]);
            case 5:
                return GroupAvatarFrom5Images(images[0], images[1], images[2], images[3], images[4]);
            case 6:
                return GroupAvatarFrom6Images(images[0], images[1], images[2], images[3], images[4], images[5]);
            case 7:
                return GroupAvatarFrom7Images(images[0], images[1], images[2], images[3], images[4], images[5], images[6]);
            case 8:
                return GroupAvatarFrom8Images(images[0], images[1], images[2], images[3], images[4], images[5], images[6], images[7]);
            case 9:
                return GroupAvatarFrom9Images(images[0], images[1], images[2], images[3], images[4], images[5], images[6], images[7], images[8]);
            default:
                // Images after the ninth are ignored.
                return GroupAvatarFrom9Images(images[0], images[1], images[2], images[3], images[4], images[5], images[6], images[7], images[8]);
            }
        }

        /// <summary>
        /// Two 238-pixel tiles side by side with a 12-pixel outer margin and 12-pixel gap: 12 + 238
        /// + 12 + 238 + 12 = 512. They are centered vertically at (512 − 238) / 2 = 137.
        /// </summary>
        private static Bitmap GroupAvatarFrom2Images(Drawable left, Drawable right)
        {
            var (result, canvas) = CreateCanvas(512);
            DrawBackground(canvas);

            left.SetBounds(12, 137, 250, 375);
            left.Draw(canvas);

            right.SetBounds(262, 137, 500, 375);
            right.Draw(canvas);

            return result;
        }

        /// <summary>
        /// Three 238-pixel tiles: the first centered on the top row at 137–375, the other two
        /// filling the bottom row of the 2×2 grid.
        /// </summary>
        private static Bitmap GroupAvatarFrom3Images(Drawable top, Drawable left, Drawable right)
        {
            var (result, canvas) = CreateCanvas(512);
            DrawBackground(canvas);

            top.SetBounds(137, 12, 375, 250);
            top.Draw(canvas);

            left.SetBounds(12, 262, 250, 500);
            left.Draw(canvas);

            right.SetBounds(262, 262, 500, 500);
            right.Draw(canvas);

            return result;
        }

        /// <summary>
        /// Full 2×2 grid of 238-pixel tiles with the same 12-pixel margins and gap as the two-image
        /// layout.
        /// </summary>
        private static Bitmap GroupAvatarFrom4Images(Drawable topLeft, Drawable topRight, Drawable bottomLeft, Drawable bottomRight)
        {
            var (result, canvas) = CreateCanvas(512);
            DrawBackground(canvas);

            topLeft.SetBounds(12, 12, 250, 250);
            topLeft.Draw(canvas);

            topRight.SetBounds(262, 12, 500, 250);
            topRight.Draw(canvas);

            bottomLeft.SetBounds(12, 262, 250, 500);
            bottomLeft.Draw(canvas);

            bottomRight.SetBounds(262, 262, 500, 500);
            bottomRight.Draw(canvas);

            return result;
        }

        /// <summary>
        /// Switches to 156-pixel tiles on the 3-column grid (12 + 156 + 10 + 156 + 10 + 156 + 12 =
        /// 512). The top pair spans 156 + 12 + 156 = 324 pixels, so it starts at (512 − 324) / 2 =
        /// 94. The two rows occupy 94–418, leaving 94 pixels above and below.
        /// </summary>
        private static Bitmap GroupAvatarFrom5Images(Drawable topLeft, Drawable topRight, Drawable bottomLeft, Drawable bottomCenter, Drawable bottomRight)
        {
            var (result, canvas) = CreateCanvas(512);
            DrawBackground(canvas);

            topLeft.SetBounds(94, 94, 250, 250);
            topLeft.Draw(canvas);

            topRight.SetBounds(262, 94, 418, 250);
            topRight.Draw(canvas);

            bottomLeft.SetBounds(12, 262, 168, 418);
            bottomLeft.Draw(canvas);

            bottomCenter.SetBounds(178, 262, 334, 418);
            bottomCenter.Draw(canvas);

            bottomRight.SetBounds(344, 262, 500, 418);
            bottomRight.Draw(canvas);

            return result;
        }

        /// <summary>
        /// Two full rows of three 156-pixel tiles, placed at y 94–250 and 262–418 so the block is
        /// vertically centered like the five-image layout.
        /// </summary>
        private static Bitmap GroupAvatarFrom6Images(Drawable topLeft, Drawable topCenter, Drawable topRight, Drawable bottomLeft, Drawable bottomCenter, Drawable bottomRight)
        {
            var (result, canvas) = CreateCanvas(512);
            DrawBackground(canvas);

            topLeft.SetBounds(12, 94, 168, 250);
            topLeft.Draw(canvas);

            topCenter.SetBounds(178, 94, 334, 250);
            topCenter.Draw(canvas);

            topRight.SetBounds(344, 94, 500, 250);
            topRight.Draw(canvas);

            bottomLeft.SetBounds(12, 262, 168, 418);
            bottomLeft.Draw(canvas);

            bottomCenter.SetBounds(178, 262, 334, 418);
            bottomCenter.Draw(canvas);

            bottomRight.SetBounds(344, 262, 500, 418);
            bottomRight.Draw(canvas);

            return result;
        }

        /// <summary>
        /// 3×3 grid of 156-pixel tiles at columns 12, 178 and 344, with only the center cell used
        /// in the top row.
        /// </summary>
        private static Bitmap GroupAvatarFrom7Images(Drawable top, Drawable midLeft, Drawable midCenter, Drawable midRight, Drawable bottomLeft, Drawable bottomCenter, Drawable bottomRight)
        {
            var (result, canvas) = CreateCanvas(512);
            DrawBackground(canvas);

            top.SetBounds(178, 12, 334, 168);
            top.Draw(canvas);

            midLeft.SetBounds(12, 178, 168, 334);
            midLeft.Draw(canvas);

            midCenter.SetBounds(178, 178, 334, 334);
            midCenter.Draw(canvas);

            midRight.SetBounds(344, 178, 500, 334);
            midRight.Draw(canvas);

            bottomLeft.SetBounds(12, 344, 168, 500);
            bottomLeft.Draw(canvas);

            bottomCenter.SetBounds(178, 344, 334, 500);
            bottomCenter.Draw(canvas);

            bottomRight.SetBounds(344, 344, 500, 500);
            bottomRight.Draw(canvas);

            return result;
        }

        /// <summary>
        /// 3×3 grid whose top row holds two tiles centered at 94–250 and 262–418, the same
        /// positions as the five-image top pair.
        /// </summary>
        private static Bitmap GroupAvatarFrom8Images(Drawable topLeft, Drawable topRight, Drawable midLeft, Drawable midCenter, Drawable midRight, Drawable bottomLeft, Drawable bottomCenter, Drawable bottomRight)
        {
            var (result, canvas) = CreateCanvas(512);
            DrawBackground(canvas);

            topLeft.SetBounds(94, 12, 250, 168);
            topLeft.Draw(canvas);

            topRight.SetBounds(262, 12, 418, 168);
            topRight.Draw(canvas);

            midLeft.SetBounds(12, 178, 168, 334);
            midLeft.Draw(canvas);

            midCenter.SetBounds(178, 178, 334, 334);
            midCenter.Draw(canvas);

            midRight.SetBounds(344, 178, 500, 334);
            midRight.Draw(canvas);

            bottomLeft.SetBounds(12, 344, 168, 500);
            bottomLeft.Draw(canvas);

            bottomCenter.SetBounds(178, 344, 334, 500);
            bottomCenter.Draw(canvas);

            bottomRight.SetBounds(344, 344, 500, 500);
            bottomRight.Draw(canvas);

            return result;
        }

        /// <summary>
        /// Full 3×3 grid; columns and rows start at 12, 178 and 344, giving 156-pixel tiles with
        /// 10-pixel gaps and 12-pixel outer margins.
        /// </summary>
        private static Bitmap GroupAvatarFrom9Images(Drawable topLeft, Drawable topCenter, Drawable topRight, Drawable midLeft, Drawable midCenter, Drawable midRight, Drawable bottomLeft, Drawable bottomCenter, Drawable bottomRight)
        {
            var (result, canvas) = CreateCanvas(512);
            DrawBackground(canvas);

            topLeft.SetBounds(12, 12, 168, 168);
            topLeft.Draw(canvas);
            topCenter.SetBounds(178, 12, 334, 168);
            topCenter.Draw(canvas);
            topRight.SetBounds(344, 12, 500, 168);
            topRight.Draw(canvas);
            midLeft.SetBounds(12, 178, 168, 334);
            midLeft.Draw(canvas);
            midCenter.SetBounds(178, 178, 334, 334);
            midCenter.Draw(canvas);
            midRight.SetBounds(344, 178, 500, 334);
            midRight.Draw(canvas);
            bottomLeft.SetBounds(12, 344, 168, 500);
            bottomLeft.Draw(canvas);
            bottomCenter.SetBounds(178, 344, 334, 500);
            bottomCenter.Draw(canvas);
            bottomRight.SetBounds(344, 344, 500, 500);
            bottomRight.Draw(canvas);

            return result;
        }

        /// <summary>
        /// Fills the entire canvas with AvatarBackground; each layout calls it before drawing tiles
        /// so the tiles land on top of it.
        /// </summary>
        private static void DrawBackground(Canvas canvas)
        {
            var backgroundPaint = new Paint() { Color = AvatarBackground };
            backgroundPaint.SetStyle(Paint.Style.Fill);

            canvas.DrawPaint(backgroundPaint);
        }

        /// <summary>
        /// Creates a square ARGB_8888 bitmap and a canvas that draws into it, returned together so
        /// a layout can draw through the canvas and return the bitmap. Every call in this file
        /// passes 512, which the hard-coded tile bounds assume.
        /// </summary>
        private static (Bitmap Image, Canvas Canvas) CreateCanvas(int size)
        {
            var result = Bitmap.CreateBitmap(size, size, Bitmap.Config.Argb8888);
            var canvas = new Canvas(result);
            return (result, canvas);
        }
    }
}

/*
 * Shows a barcode card image for a link that expires, for a group chat, a user or a school picked
 * by intent extras, and lets the user share that image. OnCreate reads the link and expiration,
 * shows the expiry tip and raises screen brightness. It then draws a default card at once and
 * swaps in a fuller card on the UI thread when background generation finishes. The share menu item
 * writes whichever bitmap the image view holds at that moment to a PNG and passes it to an app
 * chooser through a FileProvider URI, with a progress dialog up until it is done.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using Bellanex.Client.AndroidClient.Utilities;
using Sentry;
using Path = System.IO.Path;
using Uri = Android.Net.Uri;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Label = "@string/app_name", Name = "com.bellanex.android.BeamActivity",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public partial class Transponder : AppCompatActivity
    {


        /// <summary>
        /// Intent extra keys. Link and Expiration are required, and Id with IdType choose which
        /// card is drawn.
        /// </summary>
        public const string ExtraLink = "Link";
        public const string ExtraExpiration = "Expiration";
        public const string ExtraId = "Id";
        public const string ExtraIdType = "IdType";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.beam);
            SentrySdk.AddBreadcrumb("View Barcode activity created.");

            var link = Intent.GetStringExtra(ExtraLink);
            if (link == null)
            {
                UIHelpers.ReportUnrecoverableError(this, "No link to generate barcode for.");
                return;
            }
            // -1 marks a missing extra. The value is read as a Windows file time (100-nanosecond
            // ticks since 1601 UTC), which FromFileTimeUtc expects.
            var expirationFileTime = Intent.GetLongExtra(ExtraExpiration, -1);
            if (expirationFileTime == -1)
            {
                UIHelpers.ReportUnrecoverableError(this, "No link to generate barcode for.");
                return;
            }
            // Converted from UTC to device local time. The invariant culture keeps the fixed
            // year/month/day hour:minute pattern the same under any device locale.
            var expirationDate = DateTime.FromFileTimeUtc(expirationFileTime).ToLocalTime();
            Tip.Text = GetString(Resource.String.BarcodeExpirationTip,
                expirationDate.ToString("yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture));
            // The image view is shown and the spinner hidden before any bitmap is set, so the area
            // stays empty until a branch below draws a card.
            Barcode.Visibility = ViewStates.Visible;
            ProgressBar.Visibility = ViewStates.Gone;
            UIHelpers.MaximumBrightness(this);

            CloseButton.Click += (e, i) =>
            {
                Finish();
            };

            //Wait for the personal information to generate the full barcode
            var id = Intent.GetLongExtra(ExtraId, -1);
            // A type that matches none of the three UidType values leaves the view without an
            // image.
            var type = Intent.GetIntExtra(ExtraIdType, -1);
            if (type == (int)UidType.GroupChat)
            {
                // If the group is not in the local cache, the method returns quietly with no card,
                // and a later share then finds no bitmap.
                var group = Main.Client.GetChatGroupInfoFromLocalCache(id);
                if (group == null)
                {
                    return;
                }
                // The default card is drawn synchronously so something is visible right away. The
                // full card replaces it when ready.
                var bitmap = ImageGenerator.VCardForGroupDefault(this, group, link, expirationDate);
                Barcode.SetImageBitmap(bitmap);
                Task.Run(async () =>
                {
                    // ConfigureAwait(false) lets the continuation run on a pool thread, so the
                    // view update has to go through RunOnUiThread.
                    var vCard = await ImageGenerator.VCardForGroup(this, group, link, expirationDate).ConfigureAwait(false);
                    RunOnUiThread(() =>
                    {
                        Barcode.SetImageBitmap(vCard);
                    });
                });
            }
            else if (type == (int)UidType.User)
            {
                var user = Main.Client.GetUserInfoFromLocalCache(id);
                if (user == null)
                {
                    return;
                }
                var bitmap = ImageGenerator.VCardForPersonDefault(this, user, link, expirationDate);
                Barcode.SetImageBitmap(bitmap);
                Task.Run(async () =>
                {
                    var vCard = await ImageGenerator.VCardForPerson(this, user, link, expirationDate)
                        .ConfigureAwait(false);
                    RunOnUiThread(() =>
                    {
                        Barcode.SetImageBitmap(vCard);
                    });
                });
            }
            else if (type == (int)UidType.School)
            {
                // Schools come from GetSchool rather than a local-cache lookup. A null result
                // leaves the view empty, as in the other branches.
                var school = Main.Client.GetSchool(id);
                if (school == null)
                {
                    return;
                }
                var bitmap = ImageGenerator.VCardForSchoolDefault(this, school, link, expirationDate);
                Barcode.SetImageBitmap(bitmap);
                Task.Run(async () =>
                {
                    var vCard = await ImageGenerator.VCardForSchool(this, school, link, expirationDate)
                        .ConfigureAwait(false);
                    RunOnUiThread(() => { Barcode.SetImageBitmap(vCard); });
                });
            }
        }

        protected override void OnDestroy()
        {
            SentrySdk.AddBreadcrumb("View Barcode activity destroyed.");
            base.OnDestroy();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.beam_share, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Items other than send are reported as handled without doing anything.
            if (item.ItemId != Resource.Id.menu_send)
                return true;

            var progress = new ProgressDialog(this)
            {
                Indeterminate = true
            };
            progress.SetMessage(GetString(Resource.String.GeneratingNewVersionBarcode));
            // The dialog cannot be dismissed, so the user waits until the background work closes
            // it on every path.
            progress.SetCancelable(false);
            progress.Show();

            Task.Run(async () =>
            {
                try
                {
                    // Images go into one folder per day, and each file is named by the current
                    // hour, minute and second.
                    var dir = Path.Combine(GetExternalFilesDir(null).AbsolutePath, "Attachments",
                        DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
                    Directory.CreateDirectory(dir);
                    var file = Path.Combine(dir, $"{DateTime.Now:HHmmss}.png");
                    // Whatever is showing gets shared, whether that is the default card or the
                    // full one.
                    var bp = (Barcode.Drawable as BitmapDrawable)?.Bitmap;
                    // This is null when no card was drawn. The dialog then closes with no message.
                    if (bp == null)
                    {
                        RunOnUiThread(() => progress.Cancel());
                        return;
                    }
                    using (var f = File.OpenWrite(file))
                    {
                        // PNG is lossless, so the quality value of 100 has no effect on the
                        // output.
                        await bp.CompressAsync(Bitmap.CompressFormat.Png, 100, f).ConfigureAwait(false);
                    }
                    var fi = new Java.IO.File(file);
                    // The authority string must match a FileProvider registered for the app, or
                    // this call throws and the catch below runs.
                    var uri = FileProvider.GetUriForFile(this, "com.bellanex.FileProvider", fi);
                    var type = ContentResolver.GetType(uri);
                    // GrantReadUriPermission lets the receiving app read the content URI, which it
                    // could not open otherwise.
                    var intent = new Intent()
                        .SetAction(Intent.ActionSend)
                        .PutExtra(Intent.ExtraStream, uri)
                        .SetType(type)
                        .AddFlags(ActivityFlags.GrantReadUriPermission);
                    RunOnUiThread(() =>
                    {
                        progress.Cancel();
                        StartActivity(Intent.CreateChooser(intent, GetString(Resource.String.SendImageWith)));
                    });
                }
                catch
                {
                    // Any failure creating the folder, writing the file or building the URI closes
                    // the dialog and shows a toast.
                    RunOnUiThread(() =>
                    {
                        progress.Cancel();
                        Toast.MakeText(this, Resource.String.CantShowBarcode, ToastLength.Long).Show();
                    });
                }
            });

            return true;
        }
    }
}

/*
 * Shows one image full screen in a zoomable view, taking it from FFImageLoading's disk cache or
 * downloading it there first while a progress bar tracks the transfer. OnCreateView builds the
 * layout and a tap handler that toggles a black backdrop, then OnStart begins the background load;
 * a long press opens a menu to save the picture or scan it as a QR code. Work done off the UI
 * thread posts each view change through Activity.RunOnUiThread and skips it when no activity is
 * attached. OnMoveIntoFoV and OnMoveOutOfFoV reset the backdrop, with startImmediately holding a
 * reset requested before an activity exists until OnStart runs.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.View.Menu;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Bellanex.ChatClient;
using Bellanex.Client.AndroidClient.Activities;
using Bellanex.Client.AndroidClient.Implementations;
using Bellanex.Client.AndroidClient.Utilities;
using FFImageLoading;
using Bellanex.Interfaces;
using NLog;
using TimeSpan = System.TimeSpan;

namespace Bellanex.Client.AndroidClient.Fragments
{
    /// <summary>
    /// Fragment for a single image page; it also implements IFragmentVisibilityLifecycle so its
    /// owner can tell it when the page enters or leaves view.
    /// </summary>
    public class ImageViewerFragment : Android.Support.V4.App.Fragment, IFragmentVisibilityLifecycle
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Full-size image URL; saving and QR scanning use this field alone, while loading falls
        /// back to thumbnailUrl only when it is null.
        /// </summary>
        private readonly string imageUrl;
        private readonly string thumbnailUrl;

        /// <summary>
        /// Which of the two backdrop states the tap handler is in; false means transparent, and
        /// OnMoveIntoFoV forces it back to false.
        /// </summary>
        private bool hasBlackBackground;
        /// <summary>
        /// Set when OnMoveIntoFoV arrives while Activity is null; OnStart replays the call and
        /// clears it, and OnMoveOutOfFoV drops a pending request.
        /// </summary>
        private bool startImmediately;

        /// <summary>
        /// Null until OnCreateView runs; the OnStart callbacks, the menu and OnMoveIntoFoV all
        /// dereference it.
        /// </summary>
        internal Binding.media_viewer_image Layout { get; private set; }

        public ImageViewerFragment(string image, string thumbnail = null)
        {
            imageUrl = image;
            thumbnailUrl = thumbnail;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view to the
            // container itself.
            var view = inflater.Inflate(Resource.Layout.media_viewer_image, container, false);
            Layout = new Binding.media_viewer_image(view);

            // Each tap flips the backdrop: the first tap on a fresh view turns the image
            // background and system bars black, the next restores transparency. The bar colours
            // change only on Lollipop (API 21) and later, where these Window setters exist.
            Layout.ImageView.Click += (sender, args) =>
            {
                if (hasBlackBackground)
                {
                    Layout.ImageView.SetBackgroundColor(Color.Transparent);
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                    {
                        Activity.Window.SetStatusBarColor(Color.Transparent);
                        Activity.Window.SetNavigationBarColor(Color.Transparent);
                    }
                    hasBlackBackground = false;
                }
                else
                {
                    Layout.ImageView.SetBackgroundColor(Color.Black);
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                    {
                        Activity.Window.SetStatusBarColor(Color.Black);
                        Activity.Window.SetNavigationBarColor(Color.Black);
                    }
                    hasBlackBackground = true;
                }
            };

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();
            // The load runs as a discarded task so OnStart returns at once; everything it does to
            // views is posted back to the UI thread.
            _ = Task.Run(async () =>
            {
                // The full image is shown, and the thumbnail only when no full image was given, so
                // the QR scan below finds the full image in the disk cache. A cached file path
                // lets the viewer open the image from disk instead of decoding it in memory.
                var path = await ImageService.Instance.LoadUrl(imageUrl ?? thumbnailUrl).GetDiskCacheAsync().ConfigureAwait(false);
                // A null path means the file is not in the disk cache yet, so control falls
                // through to the download branch.
                if (path != null)
                {
                    Activity?.RunOnUiThread(() =>
                    {
                        Layout.ImageDownloadProgress.Visibility = ViewStates.Gone;
                        Layout.ImageView.SetImage(SSIV.ImageSource.InvokeUri(path));
                        Layout.ImageView.MaxScale = 50;
                        // The long-press menu is wired only once an image has been set, so there
                        // is nothing to save or scan before it appears. Any earlier subscription is
                        // removed first, so repeated OnStart calls on the same view keep a single
                        // handler.
                        Layout.ImageView.LongClick -= CreateMenu;
                        Layout.ImageView.LongClick += CreateMenu;
                    });
                    return;
                }

                try
                {
                    // DownloadOnlyAsync stores the file in the disk cache without decoding it;
                    // each progress report switches the bar to determinate and sets its position
                    // and maximum.
                    await ImageService.Instance.LoadUrl(imageUrl ?? thumbnailUrl).DownloadProgress(progress =>
                    {
                        Activity?.RunOnUiThread(() =>
                        {
                            Layout.ImageDownloadProgress.Indeterminate = false;
                            Layout.ImageDownloadProgress.Progress = progress.Current;
                            Layout.ImageDownloadProgress.Max = progress.Total;
                        });
                    }).DownloadOnlyAsync().ConfigureAwait(false);

                    // After the download completes the bar goes back to indeterminate for the
                    // one-second pause before the cache is queried again.
                    Activity?.RunOnUiThread(() =>
                    {
                        Layout.ImageDownloadProgress.Indeterminate = true;
                    });
                    await Task.Delay(TimeSpan.FromSeconds(1)).ConfigureAwait(false);

                    // Same cache lookup as at the top; this time it should return the path of the
                    // file just written.
                    var downloadedPath = await ImageService.Instance.LoadUrl(imageUrl ?? thumbnailUrl).GetDiskCacheAsync().ConfigureAwait(false);
                    if (downloadedPath != null)
                    {
                        Activity?.RunOnUiThread(() =>
                        {
                            Layout.ImageDownloadProgress.Visibility = ViewStates.Gone;
                            Layout.ImageView.SetImage(SSIV.ImageSource.InvokeUri(downloadedPath));
                            Layout.ImageView.MaxScale = 50;
                            Layout.ImageView.LongClick -= CreateMenu;
                            Layout.ImageView.LongClick += CreateMenu;
                        });
                        return;
                    }
                    // When the path is still null, the message is only logged and the progress bar
                    // stays on screen.
                    Logger?.Error("Cannot find file that was just downloaded?!");
                }
                catch (Exception ex)
                {
                    // Any download failure is logged only; the user sees no message and the bar
                    // keeps spinning.
                    Logger?.Error(ex, "Error downloading image for Gallery module.");
                }
            });
            // Replays a backdrop reset that arrived before an activity was attached, then clears
            // the flag so it runs once. It runs right after the load starts, not after the image
            // appears.
            if (startImmediately)
            {
                OnMoveIntoFoV();
                startImmediately = false;
            }
        }

        /// <summary>
        /// Builds a fresh popup on every long press, with item id 0 for saving and 1 for QR
        /// scanning; the click handler switches on these ids.
        /// </summary>
        private void CreateMenu(object o, View.LongClickEventArgs e)
        {
            var popup = new Android.Support.V7.Widget.PopupMenu(Context, Layout.ImageView);
            // Arguments are group, item id, order and title; the ids here must match the cases in
            // the switch below.
            popup.Menu.Add(0, 0, 0, Resource.String.SavePictureToPhotoAlbum).SetIcon(UIHelpers.TintVectorDrawable(Context, Resource.Drawable.ic_action_download, Resource.Color.WindowBackground));
            popup.Menu.Add(0, 1, 1, Resource.String.ScanUrlAsQrCode).SetIcon(UIHelpers.TintVectorDrawable(Context, Resource.Drawable.ic_action_scanqr, Resource.Color.WindowBackground));

            popup.MenuItemClick += (sender, args) =>
            {
                switch (args.Item.ItemId)
                {
                    case 0:
                    {
                        // Since && binds tighter than ||, the permission dialog appears when the
                        // system is at API 23 or later without write permission, or whenever
                        // external storage is not mounted.
                        if (OSHelpers.IsSystemVersionAtLeast(23) && ContextCompat.CheckSelfPermission(Context, Android.Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted || Android.OS.Environment.ExternalStorageState != Android.OS.Environment.MediaMounted)
                        {

                            Activity?.RunOnUiThread(() =>
                            {
                                new AlertDialog.Builder(Context).SetIcon(Resource.Mipmap.ic_launcher_round)
                                    .SetTitle(Resource.String.GrantStoragePermissionTitle)
                                    .SetMessage(Resource.String.GrantStoragePermissionText).SetPositiveButton(
                                        Resource.String.Done, (x, i) => { })
                                    .Show();
                            });

                        }
                        else
                        {
                            Activity?.RunOnUiThread(() =>
                            {
                                // The save itself happens only if the user confirms, through
                                // SavePicture on the positive button.
                                new AlertDialog.Builder(Context).SetIcon(Resource.Mipmap.ic_launcher_round)
                                    .SetTitle(Resource.String.SavePicturePromptTitle)
                                    .SetMessage(Resource.String.SavePicturePromptText).SetPositiveButton(
                                        Resource.String.SavePictureToPhotoAlbum, SavePicture).SetNegativeButton(
                                        Resource.String.CancelFlat, (y, i) => { })
                                    .Show();
                            });
                        }
                    }
                    break;
                    case 1:
                    {
                        // Decode QR code.
                        _ = Task.Run(async () =>
                        {
                            Bitmap bitmap;
                            try
                            {
                                // A missing cache path and an undecodable file both end in the
                                // catch below and show the same failure toast.
                                var path = await ImageService.Instance.LoadUrl(imageUrl).GetDiskCacheAsync().ConfigureAwait(false);
                                if (path == null)
                                {
                                    throw new FileNotFoundException();
                                }

                                bitmap = BitmapFactory.DecodeFile(path);
                                if (bitmap == null)
                                {
                                    throw new InvalidOperationException();
                                }
                            }
                            catch
                            {
                                Activity?.RunOnUiThread(() =>
                                {
                                    Toast.MakeText(Context, Resource.String.ScanUrlAsQrCodeFailed, ToastLength.Long).Show();
                                });
                                return;
                            }

                            // ZXing reads luminance from the bitmap; Decode returns null when it
                            // finds no code, which result?.Text turns into the empty-URL toast.
                            var source = new ZXing.BitmapLuminanceSource(bitmap);
                            var reader = new ZXing.BarcodeReader();

                            var result = reader.Decode(source);
                            var url = result?.Text;
                            if (string.IsNullOrEmpty(url))
                            {
                                Activity?.RunOnUiThread(() =>
                                {
                                    Toast.MakeText(Context, Resource.String.ScanUrlAsQrCodeFailed, ToastLength.Long).Show();
                                });
                                return;
                            }

                            try
                            {
                                // DecodeLink returns a pair: Item1 is passed to GroupPreview as
                                // LinkID, and Item2 is classified and turned into user or group
                                // data.
                                var linkInfo = await Main.Client.DecodeLink(new System.Uri(url)).ConfigureAwait(false);
                                var id = linkInfo.Item1;
                                var link = linkInfo.Item2;

                                // Only user and group-chat links open a screen; any other type
                                // ends the scan with no feedback.
                                switch (ViewModelClient.BarcodeLinkToUidType(link))
                                {
                                    case UidType.User:
                                    {
                                        var userInfo = Main.Client.BarcodeLinkToUserInfo(link);
                                        Activity?.RunOnUiThread(() =>
                                        {
                                            StartActivity(new Intent(Context, typeof(UserInfo)).PutExtra("ID", userInfo.Uid));
                                        });
                                    }
                                        break;
                                    case UidType.GroupChat:
                                    {
                                        var group = Main.Client.BarcodeLinkToGroupInfo(link);
                                        Activity?.RunOnUiThread(() =>
                                        {
                                            StartActivity(new Intent(Context, typeof(GroupPreview))
                                                .PutExtra("LinkID", id)
                                                .PutExtra("GroupID", group.Item1.GID)
                                                .PutExtra("GroupName", group.Item1.OriginalName)
                                                .PutExtra("GroupAvatar", group.Item1.Avatar)
                                                .PutExtra("SchoolID", group.Item2?.SchooldID ?? -1)
                                                .PutExtra("SchoolName", group.Item2?.DisplayName));
                                        });
                                    }
                                        break;
                                }
                            }
                            catch (ChatClientException exception)
                            {
                                Activity?.RunOnUiThread(() =>
                                {
                                    new Android.Support.V7.App.AlertDialog.Builder(Context)
                                        .SetCancelable(false).SetIcon(Resource.Mipmap.ic_launcher_round)
                                        .SetTitle(Resource.String.OperationNotSuccess).SetMessage(exception.Message)
                                        .SetPositiveButton(Resource.String.DialogPositiveText,
                                            (e, i) => { })
                                        .Show();
                                });
                            }
                            catch
                            {
                                Activity?.RunOnUiThread(() =>
                                {
                                    new Android.Support.V7.App.AlertDialog.Builder(Context)
                                        .SetCancelable(false)
                                        .SetIcon(Resource.Mipmap.ic_launcher_round)
                                        .SetTitle(Resource.String.OperationNotSuccess)
                                        .SetMessage(Resource.String.QRCodeFailedToParse).SetPositiveButton(
                                            Resource.String.DialogPositiveText, (e, i) => { })
                                        .Show();
                                });
                            }
                        });
                    }
                        break;
                }
            };

            if (popup.Menu.Size() != 0)
            {
                // MenuPopupHelper shows the menu instead of popup.Show so SetForceShowIcon can
                // display the tinted icons, with the gravity placing the menu at the top right of
                // the image view.
                var helper = new MenuPopupHelper(Context, (MenuBuilder)popup.Menu, Layout.ImageView, true, 0,
                    2131820550)
                {
                    Gravity = (int)(GravityFlags.Right | GravityFlags.Top)
                };
                helper.SetForceShowIcon(true);
                helper.Show();
            }
        }

        private void SavePicture(object sender, DialogClickEventArgs args)
        {
            // The file name joins the local time with the URL's extension; for example, an image
            // URL ending in ".png" saved at 09:03:07 gives a name ending in "-090307.png", and the
            // download manager puts it in the DCIM directory.
            DownloadHelpers.Enqueue(Context, imageUrl, $"{DateTime.Now:yyyyMMdd-HHmmss}{System.IO.Path.GetExtension(imageUrl)}", Android.OS.Environment.DirectoryDcim, true);
            Activity?.RunOnUiThread(() =>
            {
                // The download continues in the background, so the toast only reports that it has
                // started.
                Toast.MakeText(Context, Resource.String.DownloadInBackground, ToastLength.Long).Show();
            });
        }

        /// <summary>
        /// Gives every page a transparent backdrop and transparent system bars when it comes into
        /// view. Without an activity nothing can be changed yet, so the request is stored for
        /// OnStart.
        /// </summary>
        public void OnMoveIntoFoV()
        {
            if (Activity == null)
            {
                startImmediately = true;
                return;
            }
            Layout.ImageView.SetBackgroundColor(Color.Transparent);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Activity.Window.SetStatusBarColor(Color.Transparent);
                Activity.Window.SetNavigationBarColor(Color.Transparent);
            }
            hasBlackBackground = false;
        }

        /// <summary>
        /// A page that leaves view before starting no longer needs the deferred reset, so the
        /// pending flag is dropped.
        /// </summary>
        public void OnMoveOutOfFoV()
        {
            startImmediately = false;
        }
    }
}

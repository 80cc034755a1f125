/*
 * Previews a local image file before it is used, either as a square, rounded avatar or as a normal
 * photo with an option to keep the original. OnCreate checks that the path extra names an existing
 * file, then lays out one of the two modes. The action bar's done item returns the path and the
 * state of the original toggle to the caller. The toggle is hidden in avatar mode and for files
 * larger than a size threshold.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Constraints;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Bellanex.Client.AndroidClient.Utilities;
using FFImageLoading;
using FFImageLoading.Transformations;
using NLog;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Name = "com.bellanex.android.PreviewPhotoActivity", Label = "@string/app_name", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public partial class PreviewPhoto : AppCompatActivity
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Size limit in bytes, compared against FileInfo.Length: 20,000,000 bytes, about 19 MB.
        /// </summary>
        private const int OriginalSizeThreshold = 20000000;

        /// <summary>
        /// ExtraPath serves both as the input key and as the key of the returned path.
        /// </summary>
        public const string ExtraPath = "FilePath", ExtraAvatarMode = "AsAvatar", ResultUseOriginal = "UseOriginal";
        private string path;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.preview_picture);
            UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.cat_text_edit_preview_picture);
            path = Intent.GetStringExtra(ExtraPath);
            // File.Exists returns false for a null path, so a missing extra is caught here as
            // well.
            if (!File.Exists(path))
            {
                // We don't have our file, kill the activity.
                UIHelpers.ReportUnrecoverableError(this, "Preview called with non-exist file.");
                return;
            }

            if (Intent.GetBooleanExtra(ExtraAvatarMode, false))
            {
                // We need a square image.
                var constraintSet = new ConstraintSet();
                // Copies the root's current constraints, sets main_picture to a 1:1
                // width-to-height ratio, and applies the result back to the root.
                constraintSet.Clone(PreviewRoot);
                constraintSet.SetDimensionRatio(Resource.Id.main_picture, "1");
                constraintSet.ApplyTo(PreviewRoot);

                ImageService.Instance.LoadFile(path).Transform(new CornersTransformation(10)).Into(ImageView);

                // Hidden in avatar mode, so the toggle's Checked value stays at its layout default
                // when done is pressed.
                ToggleOriginal.Visibility = ViewStates.Gone;
            }
            else
            {
                ImageService.Instance.LoadFile(path).Into(ImageView);

                // Ensure we're not too low on RAM.
                try
                {
                    // For example, a 25,000,000-byte file exceeds the limit and loses the toggle.
                    // If reading the size fails, the error is only logged and the toggle stays
                    // visible.
                    if (new FileInfo(path).Length > OriginalSizeThreshold)
                        ToggleOriginal.Visibility = ViewStates.Gone;
                }
                catch (Exception exception)
                {
                    Logger?.Error(exception);
                }
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.chat_edit_picture_action_bar, menu);
            // The menu is shared with a send screen; send_photo is hidden here, leaving done and
            // Home as the handled items.
            menu.FindItem(Resource.Id.send_photo).SetVisible(false);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.done:
                    SetResult(Result.Ok, new Intent().PutExtra(ExtraPath, path).PutExtra(ResultUseOriginal, ToggleOriginal.Checked));
                    Finish();
                    break;
                default:
                    // Returning false leaves any other item to other handlers.
                    return false;
            }

            return true;
        }
    }
}

/*
 * Full-screen pager for a list of remote images and videos passed in the Intent. OnCreate builds
 * one fragment per URL, choosing a video or image fragment from a parallel boolean array, and
 * hands them to a MediaPagerAdapter. The page-selected handler, OnResume and OnStop tell fragments
 * through IFragmentVisibilityLifecycle when they enter or leave view. CurrentFragmentIndex tracks
 * the visible page so that the save button can queue a download of that page's URL into the DCIM
 * folder. Finish reports Result.Ok to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Bellanex.Client.AndroidClient.Fragments;
using Bellanex.Client.AndroidClient.Implementations;
using Bellanex.Client.AndroidClient.Utilities;
using Java.IO;
using ViewPager = Android.Support.V4.View.ViewPager;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(Name = "com.bellanex.android.MediaGalleryActivity", Label = "@string/app_name",
        Theme = "@style/RENVILIN.App.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MediaGallery : AppCompatActivity
    {
        /// <summary>
        /// ExtraRemoteUrls is a required string array. ExtraMediaTypes is a boolean array aligned
        /// by index with it, where true marks a video. ExtraInitialViewIndex is the page to open
        /// first.
        /// </summary>
        public const string ExtraRemoteUrls = "MediaURLs", ExtraMediaTypes = "MediaTypes", ExtraInitialViewIndex = "InitialIndex";
        /// <summary>
        /// Created in OnCreate and dereferenced by OnResume and OnStop, so those rely on OnCreate
        /// having reached the adapter setup.
        /// </summary>
        private MediaPagerAdapter adapter;

        // In case of switching fragments, we need to keep track of the index of current visible fragment.
        public int CurrentFragmentIndex { get; private set; }
        /// <summary>
        /// View binding for media_viewer; it is created only after SetContentView has inflated that
        /// layout.
        /// </summary>
        internal Binding.media_viewer Layout { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Intent.HasExtra(ExtraRemoteUrls))
            {
                UIHelpers.ReportUnrecoverableError(this, "Media Viewer was not given remote URLs.");
                return;
            }
            var urls = Intent.GetStringArrayExtra(ExtraRemoteUrls);
            // Without the types extra every entry defaults to false, so all pages become images.
            // When the extra is given, it must have at least urls.Length entries, because it is
            // indexed by the same i.
            var types = Intent.HasExtra(ExtraMediaTypes) ? Intent.GetBooleanArrayExtra(ExtraMediaTypes) : new bool[urls.Length];
            SetContentView(Resource.Layout.media_viewer);
            Layout = new Binding.media_viewer(this);

            // Mkdir's result is not checked, so an already existing "Videos" folder is not treated
            // as an error.
            var cacheDir = new Java.IO.File(CacheDir, "Videos");
            cacheDir.Mkdir();

            var fragments = new List<Android.Support.V4.App.Fragment>(urls.Length);
            for (var i = 0; i < urls.Length; i++)
            {
                // For example, types {false, true} gives an image viewer on page 0 and a video
                // player on page 1.
                if (types[i])
                    fragments.Add(new VideoPlayerFragment(urls[i]));
                else
                    fragments.Add(new ImageViewerFragment(urls[i]));
            }

            adapter = new MediaPagerAdapter(SupportFragmentManager, fragments);
            Layout.MediaViewPager.Adapter = adapter;
            // Every fragment is cast to IFragmentVisibilityLifecycle, so each must implement it or
            // the cast throws.
            Layout.MediaViewPager.PageSelected += (sender, args) =>
            {
                // Some fragments should have different behaviour. For example, a video player fragment might pause
                // its video when moving out of field of view. Also it tends to release some resource when going out of
                // sight, and in case of the video player, the decoder.

                ((IFragmentVisibilityLifecycle)adapter.GetItem(args.Position)).OnMoveIntoFoV();
                ((IFragmentVisibilityLifecycle)adapter.GetItem(CurrentFragmentIndex)).OnMoveOutOfFoV();

                // Updated only after the old page is notified, because that notification reads
                // CurrentFragmentIndex to find the page being left.
                CurrentFragmentIndex = args.Position;

                // Positions are 0-based while the indicator is 1-based; for example, position 2 of
                // 5 URLs shows "3/5".
                Layout.MediaViewerIndicator.Text = $"{args.Position + 1}/{urls.Length}";
            };
            if (Intent.HasExtra(ExtraInitialViewIndex))
                Layout.MediaViewPager.CurrentItem = Intent.GetIntExtra(ExtraInitialViewIndex, 0);

            // Computed after the initial index is applied, so the indicator reflects the page that
            // opens first.
            Layout.MediaViewerIndicator.Text = $"{Layout.MediaViewPager.CurrentItem + 1}/{urls.Length}";
            // A lone item needs no "1/1" indicator.
            if (urls.Length == 1) Layout.MediaViewerIndicator.Visibility = ViewStates.Gone;

            Layout.MediaCloseButton.Click += (sender, args) =>
            {
                Finish();
            };
            Layout.MediaSaveButton.Click += (sender, args) =>
            {
                // URLs and fragments share indexes, and CurrentFragmentIndex starts at 0 and
                // changes only in the page-selected handler.
                var url = urls[CurrentFragmentIndex];
                var target = adapter.GetItem(CurrentFragmentIndex);
                if (target is ImageViewerFragment)
                {
                    // The file name is the local time formatted as yyyyMMdd-HHmmss plus the URL's
                    // extension, which is empty when the URL has none.
                    DownloadHelpers.Enqueue(this, url, $"{DateTime.Now:yyyyMMdd-HHmmss}{Path.GetExtension(url)}", Android.OS.Environment.DirectoryDcim, true);
                    RunOnUiThread(() => Toast.MakeText(this, Resource.String.prompt_downloading, ToastLength.Long).Show());
                }
                else if (target is VideoPlayerFragment)
                {
                    // Videos always get an .mp4 extension, whatever their URL ends with.
                    DownloadHelpers.Enqueue(this, url, $"{DateTime.Now:yyyyMMdd-HHmmss}.mp4", Android.OS.Environment.DirectoryDcim, true);
                    RunOnUiThread(() => Toast.MakeText(this, Resource.String.prompt_downloading_video, ToastLength.Long).Show());
                }
                else return;
            };
        }

        /// <summary>
        /// The first page shown never raises PageSelected, so it is notified here. This also runs
        /// on every return to the foreground, pairing with OnStop.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // Manually trigger the event for the first shown fragment.
            ((IFragmentVisibilityLifecycle)adapter.GetItem(Layout.MediaViewPager.CurrentItem)).OnMoveIntoFoV();
        }

        /// <summary>
        /// Pairs with OnResume, so the visible fragment, such as a playing video, gets a leave-view
        /// signal whenever the activity stops.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            // Since the activity is going to be stopped, we will manually tell the current fragment to
            // move out of view.
            ((IFragmentVisibilityLifecycle)adapter.GetItem(Layout.MediaViewPager.CurrentItem)).OnMoveOutOfFoV();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Any path that calls Finish, including the close button, reports Result.Ok.
        /// </summary>
        public override void Finish()
        {
            // Report that the loop is closed.
            SetResult(Result.Ok);
            base.Finish();
        }
    }
}

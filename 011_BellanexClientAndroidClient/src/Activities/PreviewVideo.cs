/*
 * Plays a local video file full screen with ExoPlayer so the user can confirm it, then returns the
 * path to the caller when they tap send. Each SetContentView overload first builds the
 * preview_video binding, which the PlayerView property reads. The player is created lazily in
 * OnResume, paused in OnPause and released in OnStop, so a screen that returns to the foreground
 * gets a fresh player.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using AndroidDialogResult = Android.App.Result;
using Bellanex.Client.AndroidClient.Views;
using System.IO;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Upstream;
using Com.Google.Android.Exoplayer2.Trackselection;
using Bellanex.Client.AndroidClient.Utilities;

using Binding;

namespace Bellanex.Client.AndroidClient.Activities
{
	[Activity (Name = "com.bellanex.android.PreviewVideoActivity",
		       Label = "@string/app_name",
		       ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class PreviewVideo: AppCompatActivity
	{
		public const string ExtraPath = "FilePath";

		string path;
		SimpleExoPlayer player;
		preview_video layoutBinding;

		public Com.Google.Android.Exoplayer2.UI.PlayerView PlayerView
		{
			// Null until one of the SetContentView overloads has built the binding.
			get { return layoutBinding?.PlayerView; }
		}

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.preview_video);
			SupportActionBar.EnableNavigableActionBar (Resource.String.title_preview);

			// Only the path is read here; the file check and player setup wait until OnResume.
			path = Intent.GetStringExtra (ExtraPath);
		}

		public override void SetContentView (Android.Views.View view)
		{
			// The binding is built before the base call on every overload, so PlayerView resolves
			// as soon as the content view is in place.
			layoutBinding = new preview_video (view, null);
			base.SetContentView (view);
		}

		void SetContentView (Android.Views.View view, Xamarin.Android.Design.OnLayoutItemNotFoundHandler onLayoutItemNotFound)
		{
			layoutBinding = new preview_video (view, onLayoutItemNotFound);
			base.SetContentView (view);
		}

		public override void SetContentView (Android.Views.View view, Android.Views.ViewGroup.LayoutParams @params)
		{
			layoutBinding = new preview_video (view, null);
			base.SetContentView (view, @params);
		}

		void SetContentView (Android.Views.View view, Android.Views.ViewGroup.LayoutParams @params, Xamarin.Android.Design.OnLayoutItemNotFoundHandler onLayoutItemNotFound)
		{
			layoutBinding = new preview_video (view, onLayoutItemNotFound);
			base.SetContentView (view, @params);
		}

		public override void SetContentView (int layoutResID)
		{
			// With a layout id there is no view object yet, so the binding is given the activity
			// and resolves its views from it.
			layoutBinding = new preview_video (this, null);
			base.SetContentView (layoutResID);
		}

		void SetContentView (int layoutResID, Xamarin.Android.Design.OnLayoutItemNotFoundHandler onLayoutItemNotFound)
		{
			layoutBinding = new preview_video (this, onLayoutItemNotFound);
			base.SetContentView (layoutResID);
		}

		public override bool OnCreateOptionsMenu (Android.Views.IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.options_send_file_preview, menu);
			// The shared send-preview menu is reused, with its edit action hidden because this
			// screen only offers send.
			menu.FindItem (Resource.Id.action_edit).SetVisible (false);

			return true;
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) {
			case Android.Resource.Id.Home:
				OnBackPressed ();
				return true;

			case Resource.Id.action_send:
				// The path is returned under the same extra key it came in on, so the caller reads
				// it back with ExtraPath.
				SetResult (AndroidDialogResult.Ok, new Intent ().PutExtra (ExtraPath, path));
				Finish ();
				return true;
			}
			// Unhandled items return false directly; the base handler is not consulted.
			return false;
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// A player that survived a pause is only resumed, without building it again.
			if (player != null)
				player.PlayWhenReady = true;
			else {
				if (!File.Exists (path)) {
					UIHelpers.ReportUnrecoverableError (this, "Preview called with non-exist file.");
					return;
				}
				player = ExoPlayerFactory.NewSimpleInstance (this, new DefaultTrackSelector ());
				// The media source is built from the path parsed as a URI, with a fixed user-agent
				// string given to the data source factory.
				IMediaSource source = new ExtractorMediaSource.Factory (new DefaultDataSourceFactory (this, "RENVILIN"))
					  .CreateMediaSource (Android.Net.Uri.Parse (path));
				PlayerView.Player = player;
				player.Prepare (source);
				player.PlayWhenReady = true;
			}
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			if (player != null)
				player.PlayWhenReady = false;
		}

		protected override void OnStop ()
		{
			base.OnStop ();
			// Releasing and nulling the player here makes the next OnResume rebuild it and check
			// the file again.
			player?.Release ();
			player = null;
		}

		public override bool DispatchKeyEvent (KeyEvent e)
		{
			// The player view sees key events first, such as media keys, and only unhandled ones
			// go to the activity.
			return PlayerView.DispatchKeyEvent (e) || base.DispatchKeyEvent (e);
		}
	}
}

/*
 * Plays one remote video in an ExoPlayer view, streaming it over HTTP through the shared media
 * cache. The player lives from OnAttach to OnDetach, and a media source is built and prepared
 * again on each OnStart. Playback does not start on its own. The host calls OnMoveIntoFoV and
 * OnMoveOutOfFoV to start and pause it. Two flags carry those requests across lifecycle gaps.
 * startImmediately records a start request that arrived while the fragment had no activity.
 * resumeOnStart records whether the video was playing when the fragment stopped. Player errors
 * show an alert on the UI thread.
 */
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Bellanex.Client.AndroidClient.Implementations;
using FFImageLoading;
using Sentry;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Trackselection;
using Com.Google.Android.Exoplayer2.Upstream;
using Com.Google.Android.Exoplayer2.Upstream.Cache;
using System;
using Binding;

namespace Bellanex.Client.AndroidClient.Fragments
{
	public class VideoPlayerFragment : Fragment, IPlayerEventListener, IFragmentVisibilityLifecycle
	{
		/// <summary>
		/// Video location given to the constructor; it is the media URI and also the base of the
		/// thumbnail URL.
		/// </summary>
		private readonly string videoUrl;
		private SimpleExoPlayer player;
		/// <summary>
		/// Set when OnMoveIntoFoV is called with no activity attached; OnStart replays the request
		/// and clears the flag.
		/// </summary>
		private bool startImmediately;
		/// <summary>
		/// Set by OnStop from the player's PlayWhenReady state and consumed by OnStart, so a video
		/// paused by the lifecycle resumes and one paused by the user stays paused.
		/// </summary>
		private bool resumeOnStart;

		/// <summary>
		/// Binding created from the inflated layout; OnStart attaches the player to its video view.
		/// </summary>
		internal Binding.media_viewer_video Layout { get; private set; }

		public VideoPlayerFragment(string location)
		{
			videoUrl = location;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View res = inflater.Inflate(Resource.Layout.media_viewer_video, container, false);
			Layout = new Binding.media_viewer_video(res);
			return res;
		}

		public override void OnAttach(Android.Content.Context context)
		{
			base.OnAttach(context);
			// The player is created on attach rather than on start so it survives stop and start
			// cycles, keeping its position until OnDetach releases it.
			player = ExoPlayerFactory.NewSimpleInstance(context, new DefaultTrackSelector());
			player.AddListener(this);
		}

		public override void OnStart()
		{
			base.OnStart();
			// Arguments are the user agent, no transfer listener, a 10000 ms connect timeout, a
			// 5000 ms read timeout, and cross-protocol redirects allowed.
			DefaultHttpDataSourceFactory dataSourceFactory = new DefaultHttpDataSourceFactory("Mozilla/5.0", null, 10000, 5000, true);
			IMediaSource source = new ExtractorMediaSource.Factory(
				new CacheDataSourceFactory(Main.MediaPlayerCache, dataSourceFactory)).CreateMediaSource(Android.Net.Uri.Parse(videoUrl));
			Layout.VideoPlayerView.Player = player;
			// Passing false for both reset flags keeps the previous position and state when the
			// fragment restarts.
			player.Prepare(source, false, false);
			if (resumeOnStart)
			{
				resumeOnStart = false;
				player.PlayWhenReady = true;
			}

			// Preload thumbnail
			ImageService.Instance.LoadUrl(videoUrl + "?type=thumb").Preload();
            // Instead of start playing as soon as the fragment enters, send a signal from the host
            if (startImmediately)
            {
                OnMoveIntoFoV();
				startImmediately = false;
			}
		}

		public override void OnStop()
		{
			base.OnStop();
			if (player != null)
			{
				resumeOnStart = player.PlayWhenReady;
				player.PlayWhenReady = false;
			}
		}

		public override void OnDetach()
		{
			base.OnDetach();
			// Release frees the player's resources; nulling the field makes the later null checks
			// in OnStop and the FoV methods skip it.
			player?.Release();
			player = null;
		}

		public void OnMoveIntoFoV()
		{
            // With no activity yet, the start is deferred to OnStart, which calls back into this
            // method once the window exists.
            if (Activity == null)
            {
				startImmediately = true;
				return;
			}

            if (player != null)
                player.PlayWhenReady = true;

			// The status-bar and navigation-bar color setters exist only from Lollipop on, so
			// older systems keep their colors.
			if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Lollipop)
			{
				Activity.Window.SetStatusBarColor(Android.Graphics.Color.Black);
				Activity.Window.SetNavigationBarColor(Android.Graphics.Color.Black);
			}
		}

		public void OnMoveOutOfFoV()
		{
			// Clearing both flags ensures a later OnStart will not resume or auto-play a video the
			// host has moved away from.
			startImmediately = false;
			resumeOnStart = false;
			if (player == null || Activity == null)
				return;
			player.PlayWhenReady = false;
		}

		public void OnLoadingChanged(bool isLoading)
		{
		}

		public void OnPlaybackParametersChanged(PlaybackParameters playbackParameters)
		{
		}

		public void OnPlayerError(ExoPlaybackException error)
		{
			// The listener may be called off the UI thread, and a null Activity means the fragment
			// is detached, so no dialog is shown.
			Activity?.RunOnUiThread(() =>
			{
				new AlertDialog.Builder(Context)
				.SetIcon(Resource.Mipmap.ic_launcher)
				.SetTitle(Resource.String.network_error)
				.SetMessage(Resource.String.network_error)
				.SetPositiveButton(Resource.String.close, (e, i) => { })
				.Show();
			});
		}

		public void OnPlayerStateChanged(bool playWhenReady, int playbackState)
		{
		}

		public void OnPositionDiscontinuity(int reason)
		{
		}

		public void OnRepeatModeChanged(int repeatMode)
		{
		}

		public void OnSeekProcessed()
		{
		}

		public void OnShuffleModeEnabledChanged(bool shuffleModeEnabled)
		{
		}

		public void OnTimelineChanged(Timeline timeline, Java.Lang.Object manifest, int reason)
		{
		}

		public void OnTracksChanged(Com.Google.Android.Exoplayer2.Source.TrackGroupArray trackGroups, Com.Google.Android.Exoplayer2.Trackselection.TrackSelectionArray trackSelections)
		{
		}
	}
}

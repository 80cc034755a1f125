/*
 * Shows a bottom-sheet dialog that plays the audio attached to one message. On start it looks for
 * a cached file named after MessageId in the app's Audio folder. If the file is missing, it
 * downloads it from AudioPath with the controls disabled, and starts playback when the download
 * completes. OnPlayClicked toggles play and pause. On first use it creates and prepares the
 * MediaPlayer and a 100 ms Timer that pushes the playback position to the seek bar and timestamp
 * on the UI thread. A proximity wake lock is held only while playing. Seek-bar drags pause
 * playback and resume it afterwards; finishing playback dismisses the sheet, and OnDestroy
 * releases the player and removes an unfinished download.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Widget;
using Android.Views;
using Binding;
using Bellanex.Client.AndroidClient.Utilities;
using NLog;
using Exception = System.Exception;

namespace Bellanex.Client.AndroidClient.Fragments
{
    /// <summary>
    /// The fragment acts as its own dialog show listener, so it can lock the sheet open, and as its
    /// own seek bar listener.
    /// </summary>
    public class AudioPlayer : BottomSheetDialogFragment, IDialogInterfaceOnShowListener, SeekBar.IOnSeekBarChangeListener
    {
        /// <summary>
        /// Names the cache file, so it must be set before OnStart; for example, 42 maps to
        /// Audio/42.m4a.
        /// </summary>
        public long MessageId { get; set; }

        /// <summary>
        /// Parsed as a Uri only when the file is not cached yet, so a bad value throws only on a
        /// first download.
        /// </summary>
        public string AudioPath { get; set; }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private voice_player R;
        /// <summary>
        /// Created only when a download is needed, and kept so OnDestroy can cancel it.
        /// </summary>
        private WebClient downloader;
        /// <summary>
        /// Null until the first play request, which creates and prepares it.
        /// </summary>
        private MediaPlayer player;
        /// <summary>
        /// Suspended with Change(Infinite) rather than disposed, so the same timer is reused across
        /// pause and play.
        /// </summary>
        private Timer playerLooper;
        /// <summary>
        /// Stays null when the device does not support proximity screen-off; every use is
        /// null-conditional.
        /// </summary>
        private PowerManager.WakeLock proximityLock;
        private string filePath;
        /// <summary>
        /// Records whether playback was running when a seek drag began.
        /// </summary>
        private bool resumeAfterSeek;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The root is not attached here because the dialog adds the view itself.
            var view = inflater.Inflate(Resource.Layout.voice_player, container, false);
            R = new voice_player(view);

            R.AudioProgress.SetOnSeekBarChangeListener(this);
            R.AudioPlay.Click += OnPlayClicked;

            return view;
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);
            var bottomSheetDialog = dialog as BottomSheetDialog;
            // OnShow is registered only when the base dialog really is a BottomSheetDialog.
            bottomSheetDialog?.SetOnShowListener(this);
            return dialog;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            var powerManager = Activity.GetSystemService("power") as PowerManager;
            // Only asks for the proximity level after the device reports support for it.
            if (powerManager != null && powerManager.IsWakeLockLevelSupported((int) WakeLockFlags.ProximityScreenOff))
            {
                proximityLock = powerManager.NewWakeLock(WakeLockFlags.ProximityScreenOff, "ProximityLock");
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            var audioDirectory = Path.Combine(Activity.FilesDir.AbsolutePath, "Audio");
            Directory.CreateDirectory(audioDirectory);

            filePath = Path.Combine(audioDirectory, $@"{MessageId}.m4a");
            if (!File.Exists(filePath))
            {
                // Disables the seek bar and play button until the file exists, so playback cannot
                // be prepared on a missing file.
                R.AudioProgress.Enabled = false;
                R.AudioProgress.Indeterminate = true;
                R.AudioPlay.Enabled = false;
                R.AudioPlay.SetBackgroundColor(UIHelpers.ColorFromResource(Context, Resource.Color.gray_colorPrimary));

                downloader = new WebClient();
                downloader.DownloadFileCompleted += OnDownloadCompleted;
                // Writes straight to the cache path, so an interrupted download leaves a partial
                // file; OnDestroy deletes it.
                downloader.DownloadFileAsync(new Uri(AudioPath), filePath);
                return;
            }

            // An already cached file starts playing as soon as the sheet starts.
            OnPlayClicked(this, EventArgs.Empty);
        }

        public override void OnResume()
        {
            base.OnResume();

            try
            {
                // Starts the player again if one exists; an IllegalStateException from a player
                // that is not ready is swallowed.
                player?.Start();
            }
            catch (Java.Lang.IllegalStateException)
            {
                // ignored
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            try
            {
                // The timer is not stopped here, but PlayerLoop returns early while the player is
                // paused.
                player?.Pause();
            }
            catch (Java.Lang.IllegalStateException)
            {
                // ignored
            }
        }

        private void OnDownloadCompleted(object sender, AsyncCompletedEventArgs args)
        {
            // Cancellation comes from OnDestroy, so the view is not touched once the fragment is
            // going away.
            if (args.Cancelled)
                return;

            // On error the controls stay disabled and only the alert is shown.
            if (args.Error != null)
            {
                new AlertDialog.Builder(Activity)
                               .SetIcon(Android.Resource.Drawable.IcDialogAlert)
                               .SetTitle(Resource.String.audio_player_error_title)
                               .SetMessage(GetString(Resource.String.audio_player_error_message))
                               .SetPositiveButton(Resource.String.audio_player_error_ok, (o, e) => { })
                               .Show();
                return;
            }

            R.AudioProgress.Indeterminate = false;
            R.AudioProgress.Enabled = true;
            R.AudioPlay.Enabled = true;
            R.AudioPlay.SetBackgroundColor(UIHelpers.ColorFromResource(Context, Resource.Color.colorAccent));

            OnPlayClicked(this, EventArgs.Empty);
        }

        private void OnPlayClicked(object sender, EventArgs e)
        {
            // A playing player is paused and the UI is switched back to the play state.
            if (player?.IsPlaying == true)
            {
                player.Pause();
                StopLooper();
                return;
            }

            if (player == null)
            {
                player = new MediaPlayer();
                player.Completion += OnPlaybackFinished;

                try
                {
                    player.SetDataSource(filePath);
                    // Prepare runs synchronously, which is acceptable because the source is a
                    // local file.
                    player.Prepare();
                }
                catch (Java.IO.IOException ex)
                {
                    Logger?.Error(ex);
                    new AlertDialog.Builder(Activity)
                                   .SetIcon(Android.Resource.Drawable.IcDialogAlert)
                                   .SetTitle(Resource.String.audio_player_playback_failed_title)
                                   .SetMessage(GetString(Resource.String.audio_player_playback_failed_message))
                                   .SetPositiveButton(Resource.String.audio_player_error_ok, (o, i) => { })
                                   .Show();
                    return;
                }

                // The bar uses milliseconds as units, so player positions can be assigned to it
                // directly.
                R.AudioProgress.Max = player.Duration;
                // For example, 83000 ms formats as 01:23; mm is the minutes component only, so
                // 3700000 ms also shows 01:40.
                R.Duration.Text = TimeSpan.FromMilliseconds(player.Duration).ToString(@"mm\:ss");

                // Runs at once and then every 100 ms on a thread-pool thread.
                playerLooper = new Timer(PlayerLoop, null, TimeSpan.Zero, TimeSpan.FromMilliseconds(100));
            }

            player.Start();
            // Restarts the timer, because pausing or seeking may have suspended it.
            playerLooper.Change(TimeSpan.Zero, TimeSpan.FromMilliseconds(100));

            // A null lock gives null rather than false, so devices without one skip this.
            if (proximityLock?.IsHeld == false)
            {
                proximityLock?.Acquire();
            }

            R.AudioPlay.SetImageResource(Resource.Drawable.exo_controls_pause);
            R.AudioPlay.SetBackgroundColor(UIHelpers.ColorFromResource(Context, Resource.Color.gray_colorAccent));
        }

        private void OnPlaybackFinished(object sender, EventArgs e)
        {
            // Dismissing the sheet on completion leads to OnDestroy, which releases the player.
            Dismiss();
        }

        private void StopLooper()
        {
            // Suspends the ticks, releases the proximity lock and resets the button to its play
            // look; used for pause and teardown.
            playerLooper?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

            if (proximityLock?.IsHeld == true)
            {
                proximityLock?.Release();
            }

            R.AudioPlay.SetImageResource(Resource.Drawable.exo_controls_play);
            R.AudioPlay.SetBackgroundColor(UIHelpers.ColorFromResource(Context, Resource.Color.colorAccent));
        }

        private void PlayerLoop(object state)
        {
            // Called on a timer thread, so it reads the player state before marshalling anything
            // to the UI.
            if (player == null || !player.IsPlaying)
                return;

            try
            {
                var position = player.CurrentPosition;
                // Keeps the bar from moving backwards; for example, a bar at 5000 with the player
                // reporting 4900 right after a seek skips that tick.
                if (R.AudioProgress.Progress > position)
                    return;

                Activity.RunOnUiThread(() =>
                {
                    R.Timestamp.Text = TimeSpan.FromMilliseconds(position).ToString(@"mm\:ss");

                    // API level 24 and above animate the progress change.
                    if (OSHelpers.IsSystemVersionAtLeast(24))
                    {
                        R.AudioProgress.SetProgress(position, true);
                    }
                    else
                    {
                        R.AudioProgress.Progress = position;
                    }
                });
            }
            catch (Exception ex)
            {
                Logger?.Error(ex);
            }
        }

        public override void OnDestroy()
        {
            if (player?.IsPlaying == true)
                player.Stop();

            StopLooper();
            // Release runs after StopLooper, so no tick is left to query a released player once
            // the timer has stopped.
            player?.Release();

            try
            {
                // IsBusy means the download has not finished; the partial file is deleted so a
                // later OnStart does not treat it as cached.
                if (downloader?.IsBusy == true)
                {
                    downloader.CancelAsync();
                    File.Delete(filePath);
                }
            }
            catch
            {
                // ignored
            }

            base.OnDestroy();
        }

        public void OnShow(IDialogInterface dialog)
        {
            var sheet = dialog as BottomSheetDialog;
            var bottomSheet = sheet?.FindViewById(Resource.Id.design_bottom_sheet);
            if (bottomSheet == null)
                return;

            var behaviour = BottomSheetBehavior.From(bottomSheet);
            // Stops the user from swiping the sheet away as a way of hiding it.
            behaviour.Hideable = false;
        }

        public void OnStartTrackingTouch(SeekBar seekBar)
        {
            // A null player counts as not playing, so nothing resumes after the drag.
            resumeAfterSeek = player?.IsPlaying == true;
            player?.Pause();
            // Suspends ticks so they do not fight the thumb while it is being dragged.
            playerLooper?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

            // The play button is disabled during a drag so playback cannot start mid-seek.
            R.AudioPlay.Enabled = false;
            R.AudioPlay.SetBackgroundColor(UIHelpers.ColorFromResource(Context, Resource.Color.gray_colorPrimary));
        }

        public void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser)
        {
            // Ignores changes made by PlayerLoop itself, which would otherwise seek the player to
            // where it already is.
            if (!fromUser)
                return;

            try
            {
                // Seeks on every drag movement; an IllegalStateException from a player that is not
                // ready is ignored.
                player?.SeekTo(progress);
            }
            catch (Java.Lang.IllegalStateException)
            {
                // ignored
            }
        }

        public void OnStopTrackingTouch(SeekBar seekBar)
        {
            R.AudioPlay.Enabled = true;
            R.AudioPlay.SetBackgroundColor(UIHelpers.ColorFromResource(Context, Resource.Color.colorAccent));

            if (resumeAfterSeek)
            {
                // Goes through OnPlayClicked, which also restarts the timer and takes the
                // proximity lock again.
                OnPlayClicked(this, EventArgs.Empty);
            }
        }
    }
}

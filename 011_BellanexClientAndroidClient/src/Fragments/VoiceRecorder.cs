/*
 * Records a voice message into an .m4a file in the cache directory, lets the user play it back,
 * and sends it with its length to the Chat activity, all inside a bottom sheet. The inSession flag
 * covers both recording and playback and turns the Record and Play buttons into stop toggles. The
 * canRecord flag gates recording on microphone permission and is cleared during playback. Two
 * timers poll every 100 ms on a background thread and post amplitude or position updates to the UI
 * thread. When auto-record is on, the proximity sensor starts recording when the phone is covered
 * and stops it when it is lifted. A custom dialog intercepts the back key to stop any session and
 * ask before discarding.
 */
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Bellanex.Client.AndroidClient.Activities;
using Bellanex.Client.AndroidClient.Utilities;
using NLog;
using Sentry;
using System;
using System.Linq;
using System.Threading;
using Java.IO;
using Java.Lang;
using Binding;
using Exception = System.Exception;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.Fragments
{
	public class VoiceRecorder : BottomSheetDialogFragment, ISensorEventListener
	{
		/// <summary>
		/// Request code passed to RequestPermissions and matched in OnRequestPermissionsResult.
		/// </summary>
		private const int PermissionCallback = 100;
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private Binding.voice_recorder R;

		/// <summary>
		/// Null until the first recording starts; StartRecording deletes the previous file, and the
		/// back handler treats an empty value as nothing to discard.
		/// </summary>
		private string audioPath;
		private MediaRecorder recorder;
		private MediaPlayer player;
		/// <summary>
		/// Each timer is paused with Change to infinite periods when its session ends and disposed
		/// only in OnDestroy.
		/// </summary>
		private Timer recorderLooper;
		private Timer playerLooper;

		/// <summary>
		/// True once microphone permission is granted; playback clears it and OnPlaybackFinished
		/// sets it again.
		/// </summary>
		private bool canRecord;
		/// <summary>
		/// True while either recording or playing; button clicks, the sensor handler and the back
		/// handler all read it to decide whether to stop or start.
		/// </summary>
		private bool inSession;
		private DateTime startTime;
		/// <summary>
		/// Recomputed on every recording tick from startTime; its total seconds are sent with the
		/// audio.
		/// </summary>
		private TimeSpan audioLength;

		// Automatic recording
		private bool autoRecord;
		private SensorManager sensors;
		private Sensor proximitySensor;
		private Vibrator vibrator;
		/// <summary>
		/// Created only when the device supports proximity-screen-off wake locks, so every use is
		/// null-checked; it is held during a session so the screen turns off while the phone is
		/// covered.
		/// </summary>
		private PowerManager.WakeLock proximityLock;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View res = inflater.Inflate(Resource.Layout.voice_recorder, container, false);
			R = new Binding.voice_recorder(res);

			R.Record.Click += OnRecordClicked;
			R.Play.Click += OnPlayClicked;
			R.Send.Click += OnSendClicked;
			R.ShowHelp.CheckedChange += OnToggleHints;
			R.AutoRecord.CheckedChange += OnToggleSensor;

			return res;
		}

		public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			// A custom dialog class is used so the back key can be intercepted.
			return new DialogContainer(Activity, Theme, this);
		}

		private void OnToggleSensor(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			autoRecord = e.IsChecked;
		}

		private void OnToggleHints(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			// A hint shows only when hints are switched on and its button is currently visible, so
			// hidden buttons never show hints.
			R.PlayHelp.Visibility = e.IsChecked && R.Play.Visibility == ViewStates.Visible ? ViewStates.Visible : ViewStates.Invisible;
			R.RecordHelp.Visibility = e.IsChecked && R.Record.Visibility == ViewStates.Visible ? ViewStates.Visible : ViewStates.Invisible;
			R.SendHelp.Visibility = e.IsChecked && R.Send.Visibility == ViewStates.Visible ? ViewStates.Visible : ViewStates.Invisible;
		}

		// Workaround: make the fragment persist across fragment swaps
		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);

			// Replaces outside-tap dismissal with a toast, so tapping outside the sheet does not
			// close it.
			Dialog.Window.DecorView.FindViewById(Resource.Id.touch_outside)?.SetOnClickListener(new ClickOutsideListener(this));

			// Auto-record is switched on whenever permission is already granted; otherwise the
			// result arrives later in OnRequestPermissionsResult.
			if (ContextCompat.CheckSelfPermission(Context, Android.Manifest.Permission.RecordAudio) == Permission.Granted)
			{
				canRecord = true;
				autoRecord = true;
			}
			else
				RequestPermissions(new[] { Android.Manifest.Permission.RecordAudio }, PermissionCallback);

			// The proximity sensor may not exist, in which case nothing is registered for it and
			// auto-record has no trigger.
			sensors = Activity.GetSystemService("sensor") as SensorManager;
			proximitySensor = sensors?.GetDefaultSensor(SensorType.Proximity);

			vibrator = Activity.GetSystemService("vibrator") as Vibrator;

			// Workaround: turn off the screen when covered
			PowerManager manager = Activity.GetSystemService("power") as PowerManager;
			if (manager != null && manager.IsWakeLockLevelSupported((int)WakeLockFlags.ProximityScreenOff))
				proximityLock = manager.NewWakeLock(WakeLockFlags.ProximityScreenOff, "ProximityLock");
		}

		public override void OnResume()
		{
			base.OnResume();
			// The listener is registered in OnResume and removed in OnStop.
			sensors?.RegisterListener(this, proximitySensor, SensorDelay.Game);
		}

		public override void OnStop()
		{
			base.OnStop();
			sensors?.UnregisterListener(this);
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
		{
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
			if (requestCode == PermissionCallback)
			{
				// Every requested permission must be granted; an empty result counts as not
				// granted.
				if (grantResults.Length > 0 && grantResults.All(x => x == Permission.Granted))
				{
					canRecord = true;
					autoRecord = true;
				}
				else
				{
					// On denial, the alert's confirm button closes the whole sheet.
					canRecord = false;
					new AlertDialog.Builder(Activity)
					.SetIcon(Resource.Mipmap.ic_launcher)
					.SetTitle(Resource.String.permission)
					.SetMessage(Resource.String.no_permission_record_audio)
					.SetPositiveButton(Resource.String.confirm, (e, i) => { Dismiss(); })
					.Show();
				}
			}
		}

		// The main button serves as a start/stop toggle
		private void OnRecordClicked(object sender, System.EventArgs e)
		{
			// Hard stop
			if (inSession)
			{
				StopRecording();
				return;
			}

			// Blocks recording without permission and while playback runs.
			if (!canRecord)
				return;

			// Unchecking raises CheckedChange, so OnToggleSensor clears autoRecord and the sensor
			// cannot stop a manual recording.
			R.AutoRecord.Checked = false;

			StartRecording();
		}

		/// <summary>
		/// Runs on a timer thread. MaxAmplitude reports the peak since its previous read, and UI
		/// changes are posted to the UI thread.
		/// </summary>
		private void RecordingLoop(object state)
		{
			if (recorder == null)
				return;

			try
			{
				int amp = recorder.MaxAmplitude;
				audioLength = DateTime.Now - startTime;
				Activity.RunOnUiThread(() =>
				{
					// The bar's maximum grows to the loudest peak seen, so the level is relative:
					// after peaks of 3000 and then 1500, the bar shows half.
					if (amp > R.VolumeBar.Max)
						R.VolumeBar.Max = amp;
					if (OSHelpers.IsSystemVersionAtLeast(global::Android.OS.BuildVersionCodes.N))
						R.VolumeBar.SetProgress(amp, true);
					else
						R.VolumeBar.Progress = amp;
					// Elapsed time as minutes and seconds, so 75 seconds shows "01:15".
					R.Duration.Text = audioLength.ToString(@"mm\:ss");
				});

			}
			catch (Exception e)
			{
				Logger?.Error(e);
			}
		}

		private void StartRecording()
		{
			// Only the latest recording is kept; the previous file is deleted before a new name is
			// chosen.
			if (System.IO.File.Exists(audioPath))
				System.IO.File.Delete(audioPath);

			audioPath = System.IO.Path.Combine(Activity.CacheDir.AbsolutePath, $"{DateTime.Now:yyyy-MM-dd HHmmss}.m4a");

			if (recorder == null)
			{
				recorder = new MediaRecorder();
				recorder.Info += OnRecorderReported;
			}

			// MediaRecorder must be configured in this order (source, format, encoder, output
			// file) after Reset and before Prepare.
			recorder.Reset();
			recorder.SetAudioSource(AudioSource.VoiceCommunication);
			recorder.SetOutputFormat(OutputFormat.Mpeg4);
			recorder.SetAudioEncoder(AudioEncoder.HeAac);
			recorder.SetOutputFile(audioPath);
			// Five minutes is 300000 ms; when reached, the recorder raises Info with
			// MaxDurationReached, which OnRecorderReported handles.
			recorder.SetMaxDuration((int)TimeSpan.FromMinutes(5).TotalMilliseconds);

			try
			{
				// If Prepare fails, the method returns before any session state or UI changes, and
				// the alert's button closes the sheet.
				recorder.Prepare();
			}
			catch (IOException ex)
			{
				Logger?.Error(ex);
				new AlertDialog.Builder(Activity)
				.SetIcon(Resource.Mipmap.ic_launcher)
				.SetTitle(Resource.String.permission)
				.SetMessage(GetString(Resource.String.microphone_unavailable))
				.SetPositiveButton(Resource.String.confirm, (e, i) => { Dismiss(); })
				.Show();
				return;
			}

			recorder.Start();

			startTime = DateTime.Now;
			// The first tick runs at once, then one every 100 ms.
			recorderLooper = new Timer(RecordingLoop, null, TimeSpan.Zero, TimeSpan.FromMilliseconds(100));

			if (proximityLock?.IsHeld == false)
				proximityLock?.Acquire();

			inSession = true;
			R.AutoRecord.Enabled = false;
			Cancelable = false;
			// Resetting the maximum to 0 lets RecordingLoop rebuild the scale for this recording.
			R.VolumeBar.Max = 0;

			// UI locking moved here in case encountering exception
			R.Record.SetImageResource(Resource.Drawable.record_stop);
			R.RecordHelp.SetText(Resource.String.action_finish_record);

			R.Play.Visibility = ViewStates.Invisible;
			R.PlayHelp.Visibility = ViewStates.Invisible;
			R.Send.Visibility = ViewStates.Invisible;
			R.SendHelp.Visibility = ViewStates.Invisible;
			R.VolumeBarHelp.SetText(Resource.String.keep_speaking_help);
		}

		/// <summary>
		/// Called by the Record button, the sensor handler, the timeout handler and the back
		/// handler. It pauses the timer rather than disposing it.
		/// </summary>
		public void StopRecording()
		{
			recorder?.Stop();
			recorderLooper?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

			if (proximityLock?.IsHeld == true)
				proximityLock?.Release();

			inSession = false;
			Cancelable = true;
			R.VolumeBar.Progress = 0;
			R.VolumeBar.Max = 0;
			// Unchecking clears autoRecord through OnToggleSensor, so covering the phone again
			// will not start a new recording by itself.
			R.AutoRecord.Checked = false;

			R.Play.Visibility = ViewStates.Visible;
			if (R.ShowHelp.Checked)
				R.PlayHelp.Visibility = ViewStates.Visible;
			R.Send.Visibility = ViewStates.Visible;
			if (R.ShowHelp.Checked)
				R.SendHelp.Visibility = ViewStates.Visible;

			R.Record.SetImageResource(Resource.Drawable.record_start);
			R.RecordHelp.SetText(Resource.String.action_record);
			R.VolumeBarHelp.SetText(Resource.String.action_record_again);
		}

		// Stop the recording when it times out
		private void OnRecorderReported(object sender, MediaRecorder.InfoEventArgs e)
		{
			// Timed out
			if (e.What == MediaRecorderInfo.MaxDurationReached)
			{
				// The long vibration marks the timeout only in auto-record mode.
				if (autoRecord)
					VibrationHelpers.VibrateLong(vibrator);

				StopRecording();
				// The snackbar stays until its close action is tapped.
				Snackbar.Make(R.Record, Resource.String.alert_recording_timeout, Snackbar.LengthIndefinite)
					.SetAction(Resource.String.close, i => { }).Show();
			}
		}

		private void OnPlayClicked(object sender, EventArgs e)
		{
			// Stop playing
			if (inSession)
			{
				player?.Stop();
				OnPlaybackFinished(this, EventArgs.Empty);
				return;
			}

			if (player == null)
			{
				player = new MediaPlayer();
				player.Completion += OnPlaybackFinished;
			}

			player.Reset();

			try
			{
				player.SetDataSource(audioPath); // prepare file
				player.Prepare();
			}
			catch (IOException ex)
			{
				Logger?.Error(ex);
				new AlertDialog.Builder(Activity)
				.SetIcon(Resource.Mipmap.ic_launcher)
				.SetTitle(Resource.String.permission)
				.SetMessage(GetString(Resource.String.microphone_unavailable))
				.SetPositiveButton(Resource.String.confirm, (v, i) => { })
				.Show();
				return;
			}

			player.Start(); // play the file

			// Clearing canRecord and setting inSession keeps both the Record button and the
			// proximity sensor from starting a recording during playback.
			canRecord = false;
			inSession = true;
			Cancelable = false;

			// The bar runs in milliseconds of audio: with a 12000 ms clip, position 6000 fills
			// half the bar.
			R.VolumeBar.Max = player.Duration;

			playerLooper = new Timer(PlayerLoop, null, TimeSpan.Zero, TimeSpan.FromMilliseconds(100));

			if (proximityLock?.IsHeld == false)
				proximityLock?.Acquire();

			R.Record.Visibility = ViewStates.Invisible;
			R.RecordHelp.Visibility = ViewStates.Invisible;
			R.Play.SetImageResource(Resource.Drawable.record_stop);
			R.PlayHelp.SetText(Resource.String.action_finish_record);
			R.Timestamp.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// Handles both the player's Completion event and manual stops, undoing what OnPlayClicked
		/// set up.
		/// </summary>
		private void OnPlaybackFinished(object sender, EventArgs e)
		{
			playerLooper?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

			if (proximityLock?.IsHeld == true)
				proximityLock?.Release();

			inSession = false;
			canRecord = true;
			Cancelable = true;

			R.Play.SetImageResource(Resource.Drawable.play_start);
			R.PlayHelp.SetText(Resource.String.action_play);
			R.Record.Visibility = ViewStates.Visible;
			if (R.ShowHelp.Checked)
				R.RecordHelp.Visibility = ViewStates.Visible;
			R.Timestamp.Visibility = ViewStates.Invisible;
		}

		private void PlayerLoop(object state)
		{
			// Returns early once playback has stopped, so ticks that arrive after the stop change
			// nothing.
			if (player == null || !player.IsPlaying)
				return;

			try
			{
				int position = player.CurrentPosition;
				Activity.RunOnUiThread(() =>
				{
					R.Timestamp.Text = TimeSpan.FromMilliseconds(position).ToString(@"mm\:ss");
					if (OSHelpers.IsSystemVersionAtLeast(global::Android.OS.BuildVersionCodes.N))
						R.VolumeBar.SetProgress(position, true);
					else
						R.VolumeBar.Progress = position;
				});
			}
			catch (Exception e)
			{
				Logger?.Error(e);
			}
		}

		private void OnSendClicked(object sender, System.EventArgs e)
		{
			// Before sending, a view intent for the file path is started if some activity can
			// handle it.
			Intent playIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(audioPath));
			if (playIntent.ResolveActivity(Activity.PackageManager) != null)
				StartActivity(playIntent);

			// Only a Chat host receives the audio, and the sheet closes either way.
			if (Activity is Activities.Chat chatActivity)
				chatActivity.SendMessageWithAudio(audioPath, audioLength.TotalSeconds);

			Dismiss();
		}

		public override void OnDestroy()
		{
			// Stopping playback first runs OnPlaybackFinished, so the timer and wake lock are
			// reset before everything is released.
			if (player?.IsPlaying == true)
			{
				player?.Stop();
				OnPlaybackFinished(this, EventArgs.Empty);
			}

			recorderLooper?.Dispose();
			playerLooper?.Dispose();

			if (proximityLock?.IsHeld == true)
				proximityLock?.Release();

			recorder?.Release();
			player?.Release();
			base.OnDestroy();
		}

		/// <summary>
		/// Bottom-sheet dialog that routes the back key and the show event through its owning
		/// recorder fragment.
		/// </summary>
		private class DialogContainer : BottomSheetDialog, IDialogInterfaceOnShowListener
		{
			private readonly VoiceRecorder parent;

			public DialogContainer(Context context, int theme, VoiceRecorder recorder) : base(context, theme)
			{
				parent = recorder;
			}

			protected override void OnCreate(Bundle savedInstanceState)
			{
				base.OnCreate(savedInstanceState);
				SetOnShowListener(this);
			}

			// https://stackoverflow.com/q/4318530
			public override void OnBackPressed()
			{
				// With nothing recorded yet, back simply closes the sheet.
				if (string.IsNullOrEmpty(parent.audioPath))
				{
					parent.Dismiss();
					return;
				}

				// Ends whichever session is running, then asks for confirmation instead of
				// closing.
				if (parent.inSession)
				{
					if (parent.player?.IsPlaying == true)
					{
						parent.player.Stop();
						parent.OnPlaybackFinished(this, EventArgs.Empty);
					}
					else
						parent.StopRecording();
				}

				// The discard label gets the accent color. The neutral button closes the sheet,
				// while "close" only dismisses the alert and keeps the recording.
				SpannableStringBuilder sb = new SpannableStringBuilder(parent.Context.GetString(Resource.String.action_discard));
				sb.SetSpan(new ForegroundColorSpan(UIHelpers.ColorFromResource(parent.Context, Resource.Color.colorAccent)), 0, sb.Length(), SpanTypes.ExclusiveExclusive);
				new AlertDialog.Builder(parent.Context)
				.SetCancelable(true)
				.SetIcon(Resource.Mipmap.ic_launcher)
				.SetTitle(Resource.String.confirm)
				.SetMessage(Resource.String.message_discard_audio)
				.SetPositiveButton(Resource.String.close, (sender, args) => { })
				.SetNeutralButton(sb, (sender, args) => { parent.Dismiss(); })
				.Show();
			}

			public void OnShow(IDialogInterface dialog)
			{
				if (!(dialog is BottomSheetDialog d))
					return;

				View bottomSheet = d.FindViewById(Resource.Id.design_bottom_sheet);
				if (bottomSheet == null)
					return;

				// Stops a downward swipe from hiding the sheet.
				BottomSheetBehavior.From(bottomSheet).Hideable = false;
			}
		}

		public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
		{
		}

		/// <summary>
		/// Only proximity readings matter; other sensor types are ignored.
		/// </summary>
		public void OnSensorChanged(SensorEvent e)
		{
			if (e.Sensor.Type != SensorType.Proximity)
				return;

			// Handle Phone Cover
			if (e.Values[0] == e.Sensor.MaximumRange) // phone lifted
			{
				if (autoRecord && inSession)
				{
					StopRecording();
					VibrationHelpers.VibrateLong(vibrator);
				}
			}
			else // phone covered
			{
				if (autoRecord && !inSession)
				{
					// The short vibration comes before recording starts.
					VibrationHelpers.VibrateShort(vibrator);
					StartRecording();
				}
			}
		}

		// Workaround: make the fragment persist across fragment swaps
		private class ClickOutsideListener : Object, View.IOnClickListener
		{
			/// <summary>
			/// Owning fragment, used only for its Context when showing the toast.
			/// </summary>
			private readonly VoiceRecorder dialog;

			public ClickOutsideListener(VoiceRecorder parent)
			{
				dialog = parent;
			}

			public void OnClick(View v)
			{
				Toast.MakeText(dialog.Context, Resource.String.you_know_how_to_dismiss, ToastLength.Short)?.Show();
			}
		}
	}
}

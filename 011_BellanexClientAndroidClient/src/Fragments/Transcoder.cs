/*
 * Converts the video at VideoPath into a new file in the app's cache directory using the
 * transcoder's 720p preset (created with the argument 10000000), while a bottom-sheet dialog shows
 * progress that the user cannot swipe away or cancel. OnStart starts the job and keeps its future.
 * Progress callbacks drive the progress bar. When the job finishes, the dialog closes and the Chat
 * activity is asked to send the new file, or the untouched source file if transcoding failed.
 * OnStop cancels a job that is still running.
 */
using Android.Content;
using Android.Hardware;
using Android.Media;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Bellanex.Client.AndroidClient.Activities;
using Bellanex.Client.AndroidClient.Implementations;
using Bellanex.Client.AndroidClient.Utilities;
using FFImageLoading;
using Java.Util.Concurrent;
using NLog;
using Sentry;
using System;
using System.IO;
using Binding;

namespace Bellanex.Client.AndroidClient.Fragments
{
	public class Transcoder : BottomSheetDialogFragment, IDialogInterfaceOnShowListener, YuyaTanaka.Transcoder.MediaTranscoder.IListener
	{
		/// <summary>
		/// Holds the view binding built from the inflated layout in OnCreateView; OnStart and the
		/// progress callback reach the progress bar through it.
		/// </summary>
		private Binding.transcoding R;
		/// <summary>
		/// Destination path, set in OnStart. On success it is the path handed to the Chat activity.
		/// </summary>
		private string output;
		/// <summary>
		/// Future returned by the transcoder, kept so OnStop can cancel an unfinished job.
		/// </summary>
		private IFuture task;


		/// <summary>
		/// Source video path; it must be set before OnStart runs, because both the job and the
		/// output extension are derived from it.
		/// </summary>
		public string VideoPath
		{
			get;
			set;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View res = inflater.Inflate(Resource.Layout.transcoding, container, false);
			R = new Binding.transcoding(res);
			return res;
		}

		public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			Android.App.Dialog res = base.OnCreateDialog(savedInstanceState);

			if (res is BottomSheetDialog dialog)
			{
				dialog.SetOnShowListener(this);
			}

			return res;
		}

		// Workaround: make the fragment persist across fragment swaps
		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			// Clears the click listener on the area outside the sheet, and Cancelable = false
			// blocks back and outside dismissal, so only the transcode callbacks close this
			// dialog.
			Dialog.Window.DecorView.FindViewById(Resource.Id.touch_outside)?.SetOnClickListener(null);
			Dialog.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
			Cancelable = false;

			// The completion and failure callbacks cast Activity to Chat, so any other host
			// dismisses the dialog at once.
			if (Activity is Bellanex.Client.AndroidClient.Activities.Chat == false)
				Dismiss();
		}

		public override void OnStart()
		{
			base.OnStart();
			// The output name is the local time to the second plus the source extension, so an
			// input ending in ".mp4" yields "<yyyyMMdd HHmmss>.mp4" in the cache directory.
			output = Path.Combine(Activity.CacheDir.AbsolutePath, DateTime.Now.ToString("yyyyMMdd HHmmss")) + Path.GetExtension(VideoPath);
			task = YuyaTanaka.Transcoder.MediaTranscoder.Instance.TranscodeVideo(
				VideoPath, output, YuyaTanaka.Transcoder.Format.MediaFormatStrategyPresets.CreateAndroid720pStrategy(10000000), this);
			R.ProgressBar.Indeterminate = false;
		}

        public override void OnStop()
		{
			if (task?.IsDone == false)
			{
				// Passing true lets a job that is already running be interrupted.
				task.Cancel(true);
            }
			Dialog.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
			base.OnStop();
		}

		public void OnShow(IDialogInterface dialog)
		{
			if (!(dialog is BottomSheetDialog d))
				return;

			// The sheet view can be absent; setting Hideable to false stops a downward swipe from
			// hiding it.
			View bottomSheet = d.FindViewById(Resource.Id.design_bottom_sheet);
			if (bottomSheet == null)
				return;

			BottomSheetBehavior.From(bottomSheet).Hideable = false;
		}

		public void OnTranscodeCanceled()
		{
		}

		public void OnTranscodeCompleted()
		{
			Dismiss();
			((Activities.Chat)Activity).SendMessageWithVideo(output);
		}

		public void OnTranscodeFailed(Java.Lang.Exception exception)
		{
			// Falls back to sending the original, untranscoded file.
			Dismiss();
			((Activities.Chat)Activity)?.SendMessageWithVideo(VideoPath);
		}

		public void OnTranscodeProgress(double progress)
		{
			// Scales the fraction to the bar's units and rounds it, so 0.456 becomes 46.
			R.ProgressBar.Progress = (int)Math.Round(progress * 100);
		}
	}
}

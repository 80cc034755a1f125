/*
 * Downloads the first file of a chat message's attachment bundle into app-specific storage, then
 * lets the user open it in another app or copy it to the public Documents folder. OnCreate looks
 * up the bundle from the message ID in the intent, wires the three buttons and calls
 * StartDownload. Meanwhile a background task fetches the file size that scales the progress bar.
 * The directory, client and size fields are shared by the download callbacks, the button handlers
 * and OnDestroy, which cancels an unfinished download and deletes its partial file.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Bellanex.AccessPoint.WebAPI;
using Sentry;
using ZhangHai.MaterialProgressBar;
using Plugin.CurrentActivity;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using System.Net.Http;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Bellanex.Client.AndroidClient.Activities
{
	[Activity(Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait, Name = "com.bellanex.android.FileExplorer")]
	public partial class FileExplorer : AppCompatActivity
	{
		/// <summary>
		/// Intent extra key holding the message ID as a long; the caller must set it or OnCreate
		/// reports an error.
		/// </summary>
		public const string ExtraMessage = "Message";

		MessageFileBundle files;
		/// <summary>
		/// Replaced with a new instance on every StartDownload call, so a retry never reuses the
		/// previous client.
		/// </summary>
		WebClient client;
		/// <summary>
		/// Download folder for the current attachment, set in StartDownload and read by every
		/// handler that builds the file path.
		/// </summary>
		string directory;
		/// <summary>
		/// Message date returned by the lookup; it names the per-day subfolder the file is stored
		/// in.
		/// </summary>
		DateTime date;
		/// <summary>
		/// Stays null until the file info request succeeds, and is reset to null on failure; the
		/// progress handler treats null as unknown length.
		/// </summary>
		long? size;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.single_file_browser);
			UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.activity_file_browser);

			SentrySdk.AddBreadcrumb("File Bundle Explorer activity created.");

			// -1 is the default when the extra is missing, so it doubles as the "no ID" sentinel.
			long messageId = Intent.GetLongExtra(ExtraMessage, -1);
			if (messageId == -1)
			{
				UIHelpers.ReportUnrecoverableError(this, "File Bundle Explorer called without message ID.");
				return;
			}

			files = Main.Client.GetAttachmentsByMessageId(messageId, out date);
			if (files == null)
			{
				UIHelpers.ReportUnrecoverableError(this, "File Bundle Explorer cannot find the given message.");
				return;
			}

			OpenWith.Click += OnOpenClicked;
			RetryDownload.Click += OnRetryClicked;
			CopyToDocuments.Click += OnSaveAsClicked;

			// The download starts before the size is known, so early progress events may show an
			// indeterminate bar.
			StartDownload();

			BundledFileName.Text = files.Files[0].Name;

			// The size request runs off the UI thread, so every view update inside it goes through
			// RunOnUiThread.
			Task.Run(async () =>
			{
				try
				{
					var response = await Main.Client.AccessPointClient.File.GetFileInfoAsync(new global::AccessPoint.API.V1.Models.APIGetFileInfo() { PathName = files.Files[0].Url, Type = 1 });
					size = response.Result.FileSize;
					RunOnUiThread(() => BundledFileSize.Text = ChatClient.Helpers.GetFileDisplaySize(size.Value));
				}
				catch
				{
					RunOnUiThread(() => (new AlertDialog.Builder(this)).SetCancelable(false).SetIcon(Resource.Mipmap.app_launcher).
						SetTitle(Resource.String.activity_file_download_server_exception_title).
						SetMessage(Resource.String.activity_file_download_server_exception_message).
						SetPositiveButton(Resource.String.alertDialog_ok, static (e, i) => { }).Show());
					size = null;
				}
			});
		}

		protected override void OnDestroy()
		{
			try
			{
				// If OnCreate returned early, client is still null; the resulting exception is
				// swallowed by the empty catch below.
				if (client.IsBusy)
				{
					client.CancelAsync();
					// Deletes the partially written file so a later visit does not mistake it for
					// a finished download.
					File.Delete(GetAttachmentPath(directory, files.Files[0].Name));
				}
			}
			catch { }

			SentrySdk.AddBreadcrumb("File Bundle Explorer activity destroyed.");
			base.OnDestroy();
		}

		private static string GetAttachmentPath(string baseDirectory, string name)
		{
			// The root always ends with exactly one separator, so the prefix test below cannot
			// match a sibling folder such as "/baseX" for root "/base/".
			string root = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string path = Path.GetFullPath(Path.Combine(root, name));
			// Rejects names that resolve outside the folder or to the folder itself; for root
			// "/base/", "a.txt" gives "/base/a.txt", while "../a.txt" gives "/a.txt" and throws.
			if (!path.StartsWith(root, StringComparison.Ordinal) || path.Length == root.Length)
				throw new IOException("Attachment name does not resolve to a file inside its folder.");
			return path;
		}

		private void OnRetryClicked(object sender, EventArgs e)
		{
			try
			{
				// The old file must go first, because StartDownload skips the network and reports
				// completion whenever the file already exists.
				File.Delete(GetAttachmentPath(directory, files.Files[0].Name));
			}
			catch { }

			BundledFilesIcon.Visibility = ViewStates.Invisible;
			ProgressBar.Visibility = ViewStates.Visible;
			StartDownload();
		}

		private void OnSaveAsClicked(object sender, EventArgs e)
		{
			CopyToDocuments.Enabled = false;
			Task.Run(() =>
			{
				try
				{
					// This local shadows the field; the field (this.directory) remains the
					// download folder used as the copy source.
					string directory = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).AbsolutePath, "ChatFiles");
					Directory.CreateDirectory(directory);

					string currentFile = GetAttachmentPath(this.directory, files.Files[0].Name);
					string newName = GetAttachmentPath(directory, files.Files[0].Name);
					// Strips the external storage root so the success dialog shows a shorter path
					// relative to it.
					string relativePath = newName.Replace(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, string.Empty);

					// File.Copy without overwrite throws if the target exists, so an earlier copy
					// is removed first.
					if (File.Exists(newName))
					{
						try
						{
							File.Delete(newName);
						}
						catch { }
					}

					RunOnUiThread(() => Toast.MakeText(this, Resource.String.activity_file_save_success, ToastLength.Long).Show());
					File.Copy(currentFile, newName);

					CrossCurrentActivity.Current.Activity.RunOnUiThread(() =>
					{
						(new AlertDialog.Builder(CrossCurrentActivity.Current.Activity)).SetIcon(Resource.Mipmap.app_launcher).
						SetTitle(Resource.String.alertDialog_success).
						SetMessage(relativePath).
						SetPositiveButton(Resource.String.alertDialog_ok, static (@as, i) => { }).Show();
					});
				}
				catch
				{
					RunOnUiThread(() =>
					{
						(new AlertDialog.Builder(this)).SetCancelable(false).SetIcon(Resource.Mipmap.app_launcher).
						SetTitle(Resource.String.activity_error).
						SetMessage(Resource.String.activity_file_save_failure).
						SetPositiveButton(Resource.String.alertDialog_ok, static (by, i) => { }).Show();
						// The button is re-enabled only on failure; after a successful copy it
						// stays disabled.
						CopyToDocuments.Enabled = true;
					});
				}
			});
		}

		private void StartDownload()
		{
			RetryDownload.SetText(Resource.String.activity_file_save_in_progress);
			RetryDownload.Enabled = false;
			OpenWith.Enabled = false;
			CopyToDocuments.Enabled = false;

			client = new WebClient();
			client.DownloadProgressChanged += OnDownloadProgressChanged;
			client.DownloadFileCompleted += OnDownloadCompleted;

			try
			{
				// Files are grouped by message date, e.g. a message from the day formatted as
				// "yyyyMMdd" lands in Attachments/<that string>/ under the app's external files
				// directory.
				directory = Path.Combine(GetExternalFilesDir(null).AbsolutePath, "Attachments", date.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
				Directory.CreateDirectory(directory);
				string filename = GetAttachmentPath(directory, files.Files[0].Name);

				// An existing file is treated as already downloaded: a synthetic success event (no
				// error, not cancelled) runs the same completion path without any network access.
				if (File.Exists(filename))
					OnDownloadCompleted(this, new AsyncCompletedEventArgs(null, false, null));
				else
					client.DownloadFileAsync(new Uri(Main.Client.UserFileStorage + files.Files[0].Url), filename);
			}
			catch
			{ // When something did go wrong (such as internal errors), instead of crashing ...
				(new AlertDialog.Builder(this)).SetCancelable(false).SetIcon(Resource.Mipmap.app_launcher).
					SetTitle(Resource.String.activity_file_download_exception_title).
					SetMessage(Resource.String.activity_file_download_exception_message).
					SetPositiveButton(Resource.String.alertDialog_ok, (sender, args) => Finish()).Show();
			}
		}

		/// <summary>
		/// Shares the file through the FileProvider authority so the receiving app gets a content
		/// URI with read permission instead of a raw file path.
		/// </summary>
		private void OnOpenClicked(object sender, EventArgs e)
		{
			var file = new Java.IO.File(GetAttachmentPath(directory, files.Files[0].Name));
			var uri = FileProvider.GetUriForFile(this, "com.bellanex.FileProvider", file);

			var intent = new Intent()
				.SetAction(Intent.ActionView)
				.SetDataAndType(uri, ContentResolver.GetType(uri))
				.AddFlags(ActivityFlags.GrantReadUriPermission);

			// No installed app handles this MIME type, so StartActivity would fail; a dialog is
			// shown instead.
			if (intent.ResolveActivity(PackageManager) == null)
			{
				(new AlertDialog.Builder(this)).SetCancelable(false).SetIcon(Resource.Mipmap.app_launcher).
					SetTitle(Resource.String.activity_file_browser).
					SetMessage(GetString(Resource.String.activity_file_open_external_cannot_open_message)).
					SetPositiveButton(Resource.String.alertDialog_ok, static (y, i) => { }).Show();
			}
			else StartActivity(intent);
		}

		private void OnDownloadCompleted(object sender, AsyncCompletedEventArgs args)
		{
			// Cancellation only comes from OnDestroy, which already deletes the partial file.
			if (args.Cancelled)
				return;

			// Errors after the activity is destroyed are ignored, since a dialog cannot be shown
			// on a destroyed activity.
			if (args.Error != null && !IsDestroyed)
			{
				try
				{
					File.Delete(GetAttachmentPath(directory, files.Files[0].Name));
				}
				catch { }

				(new AlertDialog.Builder(this)).SetCancelable(false).SetIcon(Resource.Mipmap.app_launcher).
					SetTitle(Resource.String.activity_file_download_exception_title).
					SetMessage(Resource.String.activity_file_download_exception_message).
					SetPositiveButton(Resource.String.alertDialog_ok, (o, e) => Finish()).Show();
				return;
			}

			// The retry button becomes a "open again" action; its handler deletes the file and
			// downloads it afresh.
			RetryDownload.Enabled = true;
			RetryDownload.SetText(Resource.String.activity_file_open_again);
			OpenWith.Enabled = true;
			CopyToDocuments.Enabled = true;

			BundledFilesIcon.Visibility = ViewStates.Visible;
			ProgressBar.Visibility = ViewStates.Invisible;
		}

		private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			RunOnUiThread(() =>
			{
				if (size != null)
				{
					ProgressBar.Indeterminate = false;
					// The percentage comes from bytes received over the size fetched in OnCreate,
					// e.g. 512 of 2048 bytes gives 25.
					ProgressBar.Progress = (int)Math.Round((double)e.BytesReceived / size.Value * 100);
				}
				else
					ProgressBar.Indeterminate = true;
			});
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Android.Resource.Id.Home)
			{
				Finish();
				// Closes the activity when the action bar's up arrow is pressed; other items go to
				// the base handler.
				return false;
			}
			else return base.OnOptionsItemSelected(item);
		}
	}
}

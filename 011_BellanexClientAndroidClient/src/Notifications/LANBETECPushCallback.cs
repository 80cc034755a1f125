/*
 * Handles LANBETEC push callbacks. A successful registration stores the provider and token in
 * shared preferences. The notification-status and push-status callbacks each record a readiness
 * flag. CheckPushStatus reads the notification flag and, when it is not ready, shows a dialog that
 * can open the system notification settings, then records that the tip was shown. It relies on
 * OnGetNotificationStatus having run first.
 */
using Android.Content;
using Android.Support.V7.App;
using Android.Support.V7.Preferences;
using Lanbetec.MCS;
using Lanbetec.MCS.Callback;
using Plugin.CurrentActivity;
using System;

namespace Bellanex.Client.AndroidClient.Notifications
{
	/// <summary>
	/// LANBETEC push callbacks. They store the token and track whether the app may show notifications.
	/// </summary>
	public class LANBETECPushCallback : PushAdapter
	{
		/// <summary>
		/// Set by OnGetPushStatus and false until that callback reports success.
		/// </summary>
		private bool isServiceReady = false;

		/// <summary>
		/// Read by CheckPushStatus; a call made before OnGetNotificationStatus arrives sees false
		/// and shows the dialog.
		/// </summary>
		private bool isClientReady = false;

		public LANBETECPushCallback(Context context)
		{
			ApplicationContext = context;
		}

		private Context ApplicationContext { get; }

		public override void OnRegister(int result, string token)
		{
			// Result 0 means success; a failed or empty registration leaves the stored provider
			// and token unchanged.
			if (result == 0 && !string.IsNullOrEmpty(token))
			{
				// Every receiver writes PushProvider and PushToken as a pair, and the last one to
				// register wins.
				PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).Edit().PutInt("PushProvider", (int)PushProvider.Lanbetec).Commit();
				PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).Edit().PutString("PushToken", token).Commit();
			}
		}

		public override void OnGetNotificationStatus(int result, int status)
		{
			// Both the call result and the reported status must be 0, so any non-zero value marks
			// notifications as unavailable.
			isClientReady = result == 0 && status == 0;
		}

		public override void OnGetPushStatus(int result, int status)
		{
			isServiceReady = result == 0 && status == 0;
		}

		public void CheckPushStatus()
		{
			if (!isClientReady)
			{
				// With no current activity the dialog is skipped, yet ShownPushTips below is still
				// set to true.
				CrossCurrentActivity.Current.Activity?.RunOnUiThread(delegate
				{
					new AlertDialog.Builder(CrossCurrentActivity.Current.Activity)
						.SetCancelable(false)
						.SetIcon(Resource.Mipmap.ChatLogoAdaptive)
						.SetTitle(Resource.String.title_notifications_unavailable)
						.SetMessage(Resource.String.system_require_notification)
						.SetPositiveButton(Resource.String.dialog_action_ok, delegate { PushManager.Instance.OpenNotificationSettings(); })
						.SetNegativeButton(Resource.String.dialog_action_ignore, delegate { })
						.Show();
				});
				// This runs right after posting to the UI thread, before the dialog is actually
				// shown.
				PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).Edit().PutBoolean("ShownPushTips", true).Commit();
			}
		}
	}
}

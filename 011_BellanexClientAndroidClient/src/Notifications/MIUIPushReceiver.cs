/*
 * Receives Xiaomi push broadcasts. Its only added behavior is handling a successful "register"
 * command result: the first command argument is taken as the token and stored with the provider
 * value in the default shared preferences. The message, arrival, click and permission callbacks
 * only defer to PushMessageReceiver, and other command results are ignored.
 */
using Android.App;
using Android.Content;
using Android.Support.V7.Preferences;
using XiaoMi.Push.SDK;

namespace Bellanex.Client.AndroidClient.Notifications
{
	[BroadcastReceiver(Name = "com.bellanex.android.XiaoMiPushReceiver", Exported = true)]
	[IntentFilter(new[]
	{
		"com.xiaomi.mipush.RECEIVE_MESSAGE",
		"com.xiaomi.mipush.MESSAGE_ARRIVED",
		"com.xiaomi.mipush.ERROR"
	})]
	public class MIUIPushReceiver : PushMessageReceiver
	{
		public override void OnNotificationMessageClicked(Context context, MiPushMessage message)
		{
			base.OnNotificationMessageClicked(context, message);
		}

		public override void OnReceivePassThroughMessage(Context context, MiPushMessage message)
		{
			base.OnReceivePassThroughMessage(context, message);
		}

		public override void OnNotificationMessageArrived(Context context, MiPushMessage message)
		{
			base.OnNotificationMessageArrived(context, message);
		}

		public override void OnReceiveMessage(Context context, MiPushMessage message)
		{
			base.OnReceiveMessage(context, message);
		}

		public override void OnRequirePermissions(Context context, string[] permissions)
		{
			base.OnRequirePermissions(context, permissions);
		}

		public override void OnCommandResult(Context context, MiPushCommandMessage command)
		{
			// Only the "register" command is acted on; other command results fall through without
			// effect.
			if (command.Command == "register")
			{
				// A non-zero result code means registration failed, so nothing is stored.
				if (command.ResultCode != 0) return;
				// The token is the first command argument; an empty list gives an empty string,
				// which the next check rejects.
				var token = command.CommandArguments.Count > 0 ? command.CommandArguments[0] : string.Empty;
				if (string.IsNullOrEmpty(token)) return;
				PreferenceManager.GetDefaultSharedPreferences(context).Edit().PutInt("PushProvider", (int)PushProvider.XiaoMi).Commit();
				PreferenceManager.GetDefaultSharedPreferences(context).Edit().PutString("PushToken", token).Commit();
			}
		}
	}
}

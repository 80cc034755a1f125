using Android.App;
using Android.Content;
using Android.Support.V7.Preferences;
using Selvabex.Push.Models;
using Selvabex.Push.SDK;

namespace Bellanex.Client.AndroidClient.Notifications
{
	/// <summary>
	/// Receives selvabex push broadcasts. Clicks on notifications are not handled here.
	/// </summary>
	[BroadcastReceiver(Name = "com.bellanex.android.SelvabexPushReceiver")]
	[IntentFilter(new[] { "com.selvabex.pushclient.action.RECEIVE" })]
	public class SELVABEXPushReceiver : OpenClientPushMessageReceiver
	{
		public override void OnNotificationMessageClicked(Context context, UPSNotificationMessage message)
		{
		}

		public override void OnReceiveRegId(Context context, string token)
		{
			// An empty id is ignored. Otherwise provider 4 (selvabex) and the token are stored.
			if (string.IsNullOrEmpty(token)) return;
			PreferenceManager.GetDefaultSharedPreferences(context).Edit().PutInt("PushProvider", (int)PushProvider.Selvabex).Commit();
			PreferenceManager.GetDefaultSharedPreferences(context).Edit().PutString("PushToken", token).Commit();
		}
	}
}

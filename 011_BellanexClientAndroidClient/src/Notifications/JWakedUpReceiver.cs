/*
 * Registers a receiver for the JPush wake broadcast. Both OnWake overloads only defer to
 * WakedResultReceiver, so no wake result is acted on here.
 */
using Android.App;
using Android.Content;
using JiGuang.JPush.Service;

namespace Bellanex.Client.AndroidClient.Notifications
{
	[BroadcastReceiver(Name = "com.bellanex.android.JiGuangWakeUpReceiver")]
	[IntentFilter(new[] { "cn.jpush.android.intent.WakedReceiver" },
	              Categories = new[] { "com.bellanex.android" })]
	public class JWakedUpReceiver : WakedResultReceiver
	{
		public override void OnWake(Context context, int result)
		{
			base.OnWake(context, result);
		}

		public override void OnWake(int result)
		{
			base.OnWake(result);
		}
	}
}

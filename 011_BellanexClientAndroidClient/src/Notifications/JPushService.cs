/*
 * Declares the JPush core service, run in a separate ":JPushCore" process, with all behavior
 * inherited from JCommonService.
 */
using Android.App;
using JiGuang.JPush.Service;

namespace Bellanex.Client.AndroidClient.Notifications
{
	[Service(
		Name = "com.bellanex.android.JiGuangService",
		Enabled = true, Exported = false, Process = ":JPushCore")]
	[IntentFilter(new[] { "cn.jiguang.user.service.action" })]
	public class JPushService : JCommonService
	{
	}
}

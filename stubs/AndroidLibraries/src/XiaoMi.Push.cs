// Stand-in for XiaoMi.Push.SDK (the Mi Push SDK binding): a push service that can't be had here.
// DisablePush only keeps the state asked for; the receiver's callbacks are virtual and do nothing of
// their own, and no message or command result ever arrives.
using System.Collections.Generic;
using Android.Content;

namespace XiaoMi.Push.SDK
{
    public class MiPushMessage : Java.Lang.Object
    {
    }

    public class MiPushCommandMessage : Java.Lang.Object
    {
        public string Command { get; set; }
        public long ResultCode { get; set; }
        public IList<string> CommandArguments { get; set; } = new List<string>();
    }

    public abstract class PushMessageReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent) { }

        public virtual void OnNotificationMessageClicked(Context context, MiPushMessage message) { }
        public virtual void OnReceivePassThroughMessage(Context context, MiPushMessage message) { }
        public virtual void OnNotificationMessageArrived(Context context, MiPushMessage message) { }
        public virtual void OnReceiveMessage(Context context, MiPushMessage message) { }
        public virtual void OnRequirePermissions(Context context, string[] permissions) { }
        public virtual void OnCommandResult(Context context, MiPushCommandMessage message) { }
    }

    public static class MiPushClient
    {
        public static bool Disabled { get; private set; }

        public static void DisablePush(Context context) => Disabled = true;
    }
}

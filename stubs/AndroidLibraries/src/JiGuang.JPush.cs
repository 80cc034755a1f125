// Stand-in for JiGuang.JPush (the JPush SDK binding): a push service that can't be had here. Init and
// StopPush only keep the state asked for; the receivers' callbacks are virtual and do nothing of their
// own, and no message ever arrives.
using Android.App;
using Android.Content;

namespace JiGuang.JPush.API
{
    public static class JPushInterface
    {
        public static bool Initialized { get; private set; }

        public static bool Stopped { get; private set; }

        public static void Init(Context context)
        {
            Initialized = true;
            Stopped = false;
        }

        public static void StopPush(Context context) => Stopped = true;
    }
}

namespace JiGuang.JPush.Service
{
    public class CustomMessage : Java.Lang.Object
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Extra { get; set; }
    }

    public class NotificationMessage : Java.Lang.Object
    {
    }

    public abstract class JPushMessageReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent) { }

        public virtual void OnRegister(Context context, string registrationId) { }
        public virtual void OnMessage(Context context, CustomMessage message) { }
        public virtual void OnNotifyMessageArrived(Context context, NotificationMessage message) { }
        public virtual void OnNotifyMessageDismiss(Context context, NotificationMessage message) { }
        public virtual void OnNotifyMessageOpened(Context context, NotificationMessage message) { }
    }

    public class JCommonService : Android.App.Service
    {
    }

    public abstract class WakedResultReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent) { }

        public virtual void OnWake(Context context, int result) { }
        public virtual void OnWake(int result) { }
    }
}

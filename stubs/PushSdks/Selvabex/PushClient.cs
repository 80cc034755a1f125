// Stand-in for the Selvabex push SDK classes that the 016 binding and the app use and no file holds
// (PushClient, PushClientConstants, the Models messages, SDK.BasePushMessageReceiver). Compiled into
// 016's assembly. No vendor push is supported on this machine: IsSupport answers false, the client's
// calls do nothing and the receiver gets no messages.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Selvabex.Push
{
    [Register("com/selvabex/push/PushClient", DoNotGenerateAcw = true)]
    public class PushClient : global::Java.Lang.Object
    {
        static PushClient instance;

        PushClient() { }

        public static PushClient GetInstance(Context context) => instance ?? (instance = new PushClient());

        public bool IsSupport => false;

        public void Initialize() { }

        public void TurnOffPush(IPushActionListener listener) { }
    }

    [Register("com/selvabex/push/PushClientConstants", DoNotGenerateAcw = true)]
    public class PushClientConstants : global::Java.Lang.Object { }
}

namespace Selvabex.Push.Models
{
    [Register("com/selvabex/push/model/InsideNotificationItem", DoNotGenerateAcw = true)]
    public class InsideNotificationItem : global::Java.Lang.Object { }

    [Register("com/selvabex/push/model/SubscribeAppInfo", DoNotGenerateAcw = true)]
    public class SubscribeAppInfo : global::Java.Lang.Object { }

    [Register("com/selvabex/push/model/UnvarnishedMessage", DoNotGenerateAcw = true)]
    public class UnvarnishedMessage : global::Java.Lang.Object { }

    [Register("com/selvabex/push/model/UPSNotificationMessage", DoNotGenerateAcw = true)]
    public class UPSNotificationMessage : global::Java.Lang.Object { }
}

namespace Selvabex.Push.SDK
{
    /// <summary>The receiver the SDK's broadcasts reach; with no vendor push here no intent carries a message, so OnReceive does nothing.</summary>
    [Register("com/selvabex/push/sdk/BasePushMessageReceiver", DoNotGenerateAcw = true)]
    public abstract class BasePushMessageReceiver : BroadcastReceiver, IPushMessageCallback
    {
        protected BasePushMessageReceiver() { }
        protected BasePushMessageReceiver(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override void OnReceive(Context context, Intent intent) { }

        public abstract bool IsAllowNet(Context p0);
        public abstract void OnBind(Context p0, int p1, string p2);
        public abstract void OnDelAlias(Context p0, int p1, IList<string> p2, IList<string> p3, string p4);
        public abstract void OnDelTags(Context p0, int p1, IList<string> p2, IList<string> p3, string p4);
        public abstract void OnListTags(Context p0, int p1, IList<string> p2, string p3);
        public abstract void OnLog(Context p0, string p1, int p2, bool p3);
        public abstract bool OnNotificationMessageArrived(Context p0, global::Selvabex.Push.Models.UPSNotificationMessage p1);
        public abstract void OnNotificationMessageClicked(Context p0, global::Selvabex.Push.Models.UPSNotificationMessage p1);
        public abstract void OnPublish(Context p0, int p1, string p2);
        public abstract void OnReceiveRegId(Context p0, string p1);
        public abstract void OnSetAlias(Context p0, int p1, IList<string> p2, IList<string> p3, string p4);
        public abstract void OnSetTags(Context p0, int p1, IList<string> p2, IList<string> p3, string p4);
        public abstract void OnTransmissionMessage(Context p0, global::Selvabex.Push.Models.UnvarnishedMessage p1);
        public abstract void OnUnBind(Context p0, int p1, string p2);
    }
}

// Stand-in for the Lanbetec MCS push SDK classes that the 015 binding and the app use and no file holds
// (PushManager, PushService, Mode.AppMessage / CommandMessage / SptDataMessage / SubscribeResult).
// Compiled into 015's assembly. No vendor push is supported on this machine: IsSupportPush answers
// false and the manager's calls do nothing.
using System;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace Lanbetec.MCS
{
    [Register("com/coloros/mcssdk/PushManager", DoNotGenerateAcw = true)]
    public class PushManager : global::Java.Lang.Object
    {
        static readonly PushManager instance = new PushManager();

        PushManager() { }

        public static PushManager Instance => instance;

        public static bool IsSupportPush(Context context) => false;

        public global::Lanbetec.MCS.Callback.IPushCallback PushCallback { get; set; }

        public void SetAppKeySecret(string appKey, string appSecret) { }
        public void GetPushStatus() { }
        public void GetNotificationStatus() { }
        public void PausePush() { }
        public void OpenNotificationSettings() { }
    }

    [Register("com/coloros/mcssdk/PushService", DoNotGenerateAcw = true)]
    public class PushService : Service, global::Lanbetec.MCS.Callback.IMessageCallback
    {
        public PushService() { }
        protected PushService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual void ProcessMessage(Context context, global::Lanbetec.MCS.Mode.AppMessage message) { }
        public virtual void ProcessMessage(Context context, global::Lanbetec.MCS.Mode.CommandMessage message) { }
        public virtual void ProcessMessage(Context context, global::Lanbetec.MCS.Mode.SptDataMessage message) { }
    }
}

namespace Lanbetec.MCS.Mode
{
    [Register("com/coloros/mcssdk/mode/AppMessage", DoNotGenerateAcw = true)]
    public class AppMessage : Message
    {
        public AppMessage() { }
        protected AppMessage(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// All three message classes give Type 0 in this stub, so Type cannot tell them apart here.
        /// In the SDK, each message class reports its own message-type code.
        /// </summary>
        public override int Type => 0;
    }

    [Register("com/coloros/mcssdk/mode/CommandMessage", DoNotGenerateAcw = true)]
    public class CommandMessage : Message
    {
        public CommandMessage() { }
        protected CommandMessage(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override int Type => 0;
    }

    [Register("com/coloros/mcssdk/mode/SptDataMessage", DoNotGenerateAcw = true)]
    public class SptDataMessage : Message
    {
        public SptDataMessage() { }
        protected SptDataMessage(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override int Type => 0;
    }

    [Register("com/coloros/mcssdk/mode/SubscribeResult", DoNotGenerateAcw = true)]
    public class SubscribeResult : global::Java.Lang.Object
    {
        public SubscribeResult() { }
        protected SubscribeResult(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

// Stand-in for the Galvorio HMS push SDK classes that the 009 binding and the app use (RemoteMessage,
// HMSMessageService, the HMF task type). Compiled into 009's assembly. No vendor push service runs on
// this machine: the service's callbacks are virtual and do nothing of their own.
using System;
using Android.App;
using Android.Runtime;

namespace Galvorio.HMS.Push
{
    [Register("com/galvorio/hms/push/RemoteMessage", DoNotGenerateAcw = true)]
    public class RemoteMessage : global::Java.Lang.Object
    {
        public RemoteMessage() { }
        protected RemoteMessage(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    [Register("com/galvorio/hms/push/HmsMessageService", DoNotGenerateAcw = true)]
    public class HMSMessageService : Service
    {
        public HMSMessageService() { }
        protected HMSMessageService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual void OnDeletedMessages() { }
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnMessageSent(string msgId) { }
        public virtual void OnNewToken(string token) { }
        public virtual void OnSendError(string msgId, global::Java.Lang.Exception exception) { }
    }
}

namespace Galvorio.HMF.Tasks
{
    [Register("com/galvorio/hmf/tasks/Task", DoNotGenerateAcw = true)]
    public class HWTask : global::Java.Lang.Object
    {
        public HWTask() { }
        protected HWTask(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

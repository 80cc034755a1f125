/*
 * Exposes a Java push-messaging class to C#, so managed code can read and set the auto-init flag,
 * get an instance for a Context, send a message, subscribe and unsubscribe by string, and switch
 * push on or off. Each public member turns its arguments into JNI values and calls the Java method
 * through the shared _members table, using the method's "name.signature" key. Java results are
 * wrapped back into managed objects. Each overridable member also has a cached callback delegate
 * and a static n_ bridge, so that Java calls on a managed subclass reach its C# override.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Galvorio.HMS.Push
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.galvorio.hms.push']/class[@name='HmsMessaging']"
    [Register("com/galvorio/hms/push/HmsMessaging", DoNotGenerateAcw = true)]
    public class HMSMessaging : global::Java.Lang.Object
    {
        /// <summary>
        /// Single per-type table that resolves and caches Java method IDs by their "name.signature"
        /// keys. Every call below goes through it, so the Java class path given here must match the
        /// Register attribute on the class.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/galvorio/hms/push/HmsMessaging", typeof(HMSMessaging));

        /// <summary>
        /// Raw JNI class handle for the Java type, read from the same cached peer type that
        /// _members uses.
        /// </summary>
        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType tell the base Java.Lang.Object machinery which class
        /// declares these bindings. Calls on a subclass instance can then be dispatched relative to
        /// this type.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java instance. The transfer value
        /// decides whether the new wrapper takes ownership of the given reference or leaves it with
        /// the caller.
        /// </summary>
        protected HMSMessaging(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        static Delegate? cb_isAutoInitEnabled;
        /// <summary>
        /// Creates the marshalling delegate on first request and caches it in cb_isAutoInitEnabled,
        /// so later registrations reuse one instance. The getter's Register attribute names this
        /// method as its connector.
        /// </summary>
        static Delegate GetIsAutoInitEnabledHandler()
        {
            if (cb_isAutoInitEnabled == null)
                cb_isAutoInitEnabled = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, bool>(n_IsAutoInitEnabled));
            return cb_isAutoInitEnabled;
        }

        /// <summary>
        /// Entry point for Java calling isAutoInitEnabled on a managed subclass. It uses
        /// DoNotTransfer because the JNI caller keeps ownership of native__this. It then reads the
        /// property, so a C# override is the code that answers.
        /// </summary>
        static bool n_IsAutoInitEnabled(IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Galvorio.HMS.Push.HMSMessaging>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.AutoInitEnabled;
        }

        static Delegate? cb_setAutoInitEnabled_Z;
        static Delegate GetSetAutoInitEnabled_ZHandler()
        {
            if (cb_setAutoInitEnabled_Z == null)
                cb_setAutoInitEnabled_Z = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, bool>(n_SetAutoInitEnabled_Z));
            return cb_setAutoInitEnabled_Z;
        }

        static void n_SetAutoInitEnabled_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Galvorio.HMS.Push.HMSMessaging>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.AutoInitEnabled = p0;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.galvorio.hms.push']/class[@name='HmsMessaging']/method[@name='isAutoInitEnabled' and count(parameter)=0]"
        // Metadata.xml XPath method reference: path="/api/package[@name='com.galvorio.hms.push']/class[@name='HmsMessaging']/method[@name='setAutoInitEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
        public virtual unsafe bool AutoInitEnabled
        {
            [Register("isAutoInitEnabled", "()Z", "GetIsAutoInitEnabledHandler")]
            get
            {
                const string __id = "isAutoInitEnabled.()Z";
                 // No arguments are passed, so the argument pointer is null. The boolean comes
                 // back as a managed bool with no further conversion.
                 var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod(__id, this, null);
                
				
				return __rm;

            }
            [Register("setAutoInitEnabled", "(Z)V", "GetSetAutoInitEnabled_ZHandler")]
            set
            {
                const string __id = "setAutoInitEnabled.(Z)V";
                // One stack slot holds the single boolean argument. Stack allocation avoids a heap
                // allocation per call and is why the member is marked unsafe.
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args [0] = new JniArgumentValue (value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.galvorio.hms.push']/class[@name='HmsMessaging']/method[@name='getInstance' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
        [Register("getInstance", "(Landroid/content/Context;)Lcom/galvorio/hms/push/HmsMessaging;", "")]
        public static unsafe global::Galvorio.HMS.Push.HMSMessaging? GetInstance(global::Android.Content.Context? p0)
        {
            const string __id = "getInstance.(Landroid/content/Context;)Lcom/galvorio/hms/push/HmsMessaging;";
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // A null Context is sent as IntPtr.Zero, which Java receives as null. Otherwise
                // the wrapper's existing handle is passed as it is.
                __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                var __rm = _members.StaticMethods.InvokeObjectMethod(__id, __args);
            
            // TransferLocalRef hands the returned local reference to the wrapper, which releases
            // it. If Java returns null, the result here is null as well.
            return global::Java.Lang.Object.GetObject<global::Galvorio.HMS.Push.HMSMessaging>(__rm.Handle, JniHandleOwnership.TransferLocalRef);

        }

        static Delegate? cb_send_Lcom_galvorio_hms_push_RemoteMessage_;
        static Delegate GetSend_Lcom_galvorio_hms_push_RemoteMessage_Handler()
        {
            if (cb_send_Lcom_galvorio_hms_push_RemoteMessage_ == null)
                cb_send_Lcom_galvorio_hms_push_RemoteMessage_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_Send_Lcom_galvorio_hms_push_RemoteMessage_));
            return cb_send_Lcom_galvorio_hms_push_RemoteMessage_;
        }

        /// <summary>
        /// Java-to-managed bridge for send. Both the instance and the message argument are borrowed
        /// references, hence DoNotTransfer on each.
        /// </summary>
        static void n_Send_Lcom_galvorio_hms_push_RemoteMessage_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Galvorio.HMS.Push.HMSMessaging>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // No null-forgiving operator is used here, so a null message from Java reaches the C#
            // Send as null.
            var p0 = global::Java.Lang.Object.GetObject<global::Galvorio.HMS.Push.RemoteMessage>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.Send(p0);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.galvorio.hms.push']/class[@name='HmsMessaging']/method[@name='send' and count(parameter)=1 and parameter[1][@type='com.galvorio.hms.push.RemoteMessage']]"
        [Register("send", "(Lcom/galvorio/hms/push/RemoteMessage;)V", "GetSend_Lcom_galvorio_hms_push_RemoteMessage_Handler")]
        public virtual unsafe void Send(global::Galvorio.HMS.Push.RemoteMessage? p0)
        {
            const string __id = "send.(Lcom/galvorio/hms/push/RemoteMessage;)V";
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // A null message is passed to Java as a null reference. The managed code performs
                // no check on it.
                __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                    _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
        }

        static Delegate? cb_subscribe_Ljava_lang_String_;
        static Delegate GetSubscribe_Ljava_lang_String_Handler()
        {
            if (cb_subscribe_Ljava_lang_String_ == null)
                cb_subscribe_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr, IntPtr>(n_Subscribe_Ljava_lang_String_));
            return cb_subscribe_Ljava_lang_String_;
        }

        /// <summary>
        /// Converts the Java string argument to a managed string and calls the possibly overridden
        /// Subscribe. The returned task wrapper is converted into a fresh local reference, which
        /// the Java caller then owns.
        /// </summary>
        static IntPtr n_Subscribe_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Galvorio.HMS.Push.HMSMessaging>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.Subscribe(p0));
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.galvorio.hms.push']/class[@name='HmsMessaging']/method[@name='subscribe' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register("subscribe", "(Ljava/lang/String;)Lcom/galvorio/hmf/tasks/Task;", "GetSubscribe_Ljava_lang_String_Handler")]
        public virtual unsafe global::Galvorio.HMF.Tasks.HWTask? Subscribe(string? p0)
        {
            const string __id = "subscribe.(Ljava/lang/String;)Lcom/galvorio/hmf/tasks/Task;";

            // Creates a new Java string local reference from the managed topic. It must be
            // released after the call, which the finally block does.
            var native_p0 = JNIEnv.NewString (p0);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args [0] = new JniArgumentValue (native_p0);
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, __args);
                
				// The result is wrapped before the finally runs. The argument reference is freed
				// only after Java has returned and the result handle has been taken over.
				return global::Java.Lang.Object.GetObject<global::Galvorio.HMF.Tasks.HWTask>(__rm.Handle, JniHandleOwnership.TransferLocalRef);

            } finally {
                // Runs on both normal return and exception, so a failing Java call still frees the
                // string reference instead of leaking a local reference slot.
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

        static Delegate? cb_turnOffPush;
        static Delegate GetTurnOffPushHandler()
        {
            if (cb_turnOffPush == null)
                cb_turnOffPush = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_TurnOffPush));
            return cb_turnOffPush;
        }

        /// <summary>
        /// Bridge for Java calls to turnOffPush on a managed subclass. ToLocalJniHandle gives Java
        /// a local reference to the task the override returned.
        /// </summary>
        static IntPtr n_TurnOffPush(IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Galvorio.HMS.Push.HMSMessaging>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return JNIEnv.ToLocalJniHandle(__this.TurnOffPush());
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.galvorio.hms.push']/class[@name='HmsMessaging']/method[@name='turnOffPush' and count(parameter)=0]"
        [Register("turnOffPush", "()Lcom/galvorio/hmf/tasks/Task;", "GetTurnOffPushHandler")]
        public virtual unsafe global::Galvorio.HMF.Tasks.HWTask? TurnOffPush()
        {
            const string __id = "turnOffPush.()Lcom/galvorio/hmf/tasks/Task;";
                // No arguments, so the argument pointer is null. The Java method returns a task
                // object, not a boolean.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, null);
            
            // Ownership of the returned local reference passes to the HWTask wrapper.
            return global::Java.Lang.Object.GetObject<global::Galvorio.HMF.Tasks.HWTask>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        static Delegate? cb_turnOnPush;
        static Delegate GetTurnOnPushHandler()
        {
            if (cb_turnOnPush == null)
                cb_turnOnPush = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_TurnOnPush));
            return cb_turnOnPush;
        }

        /// <summary>
        /// Works the same way as n_TurnOffPush but dispatches to TurnOnPush.
        /// </summary>
        static IntPtr n_TurnOnPush(IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Galvorio.HMS.Push.HMSMessaging>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return JNIEnv.ToLocalJniHandle(__this.TurnOnPush());
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.galvorio.hms.push']/class[@name='HmsMessaging']/method[@name='turnOnPush' and count(parameter)=0]"
        [Register("turnOnPush", "()Lcom/galvorio/hmf/tasks/Task;", "GetTurnOnPushHandler")]
        public virtual unsafe global::Galvorio.HMF.Tasks.HWTask? TurnOnPush()
        {
            const string __id = "turnOnPush.()Lcom/galvorio/hmf/tasks/Task;";
                // Uses the same call and wrapping steps as TurnOffPush, differing only in the
                // method key.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, null);
            
            return global::Java.Lang.Object.GetObject<global::Galvorio.HMF.Tasks.HWTask>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
        }

        static Delegate? cb_unsubscribe_Ljava_lang_String_;
        static Delegate GetUnsubscribe_Ljava_lang_String_Handler()
        {
            if (cb_unsubscribe_Ljava_lang_String_ == null)
                cb_unsubscribe_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr, IntPtr>(n_Unsubscribe_Ljava_lang_String_));
            return cb_unsubscribe_Ljava_lang_String_;
        }

        /// <summary>
        /// Mirror of n_Subscribe. It converts the borrowed Java string, calls the managed
        /// Unsubscribe, and returns a new local reference to the resulting task.
        /// </summary>
        static IntPtr n_Unsubscribe_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Galvorio.HMS.Push.HMSMessaging>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.Unsubscribe(p0));
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.galvorio.hms.push']/class[@name='HmsMessaging']/method[@name='unsubscribe' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register("unsubscribe", "(Ljava/lang/String;)Lcom/galvorio/hmf/tasks/Task;", "GetUnsubscribe_Ljava_lang_String_Handler")]
        public virtual unsafe global::Galvorio.HMF.Tasks.HWTask? Unsubscribe(string? p0)
        {
            const string __id = "unsubscribe.(Ljava/lang/String;)Lcom/galvorio/hmf/tasks/Task;";

            // As in Subscribe, this local string reference lives only for the duration of the Java
            // call and is deleted in the finally block.
            var native_p0 = JNIEnv.NewString (p0);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args [0] = new JniArgumentValue (native_p0);
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod(__id, this, __args);
                
				// The task is wrapped with TransferLocalRef before the topic string reference is
				// released.
				return global::Java.Lang.Object.GetObject<global::Galvorio.HMF.Tasks.HWTask>(__rm.Handle, JniHandleOwnership.TransferLocalRef);

            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
            }
        }

    }
}

/*
 * Exposes a Java push-message receiver class to C# so that managed code can call its callbacks and
 * subclass it. Each bound callback converts its managed arguments to JNI values (object handles,
 * new local Java strings, or Java lists built from an IList<string>), stores them in a
 * stack-allocated argument array in signature order, and calls the Java method by its
 * name-plus-signature key. Local references created for an argument are released in a finally
 * block after the call. The concrete callbacks are sealed and called nonvirtually, so the Java
 * class's own bodies run, while the two abstract callbacks are routed through the companion
 * invoker class to the wrapped Java object.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Selvabex.Push.SDK
{
    /// <summary>
    /// DoNotGenerateAcw=true means no Java wrapper class is produced for this type, because the
    /// named Java class already exists and this type only binds to it.
    /// </summary>
    [global::Android.Runtime.Register ("com/selvabex/push/sdk/OpenClientPushMessageReceiver", DoNotGenerateAcw=true)]
    public abstract class OpenClientPushMessageReceiver : global::Selvabex.Push.SDK.BasePushMessageReceiver {
        
        /// <summary>
        /// Hides the base class_ref and returns the JNI class handle resolved through _members, so
        /// code that asks for this type's Java class gets the receiver class rather than its
        /// parent.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Every invocation in this class goes through _members, and overriding this property makes
        /// the runtime use the same member table for lookups on instances of this type.
        /// </summary>
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType together tell the base object which Java class and
        /// which managed type this binding level stands for, letting it tell this binding apart
        /// from a managed subclass.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java object handle; transfer decides whether the new wrapper takes
        /// over the reference passed in or leaves it with the caller.
        /// </summary>
        protected OpenClientPushMessageReceiver (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// Builds both a new Java instance and its managed peer, starting from no handle because
        /// the base is given IntPtr.Zero.
        /// </summary>
        [global::Android.Runtime.Register (".ctor", "()V", "")]
        public unsafe OpenClientPushMessageReceiver () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means the Java side created this object and is only activating its
            // managed peer, so creating a second Java instance here would orphan the first.
            if (Handle != IntPtr.Zero)
                return;

            try {
            // Passing GetType() instead of this class lets a managed subclass be created through
            // its own Java class, with the "()V" no-argument constructor signature.
            var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
            // TransferLocalRef makes this wrapper take ownership of the local reference returned
            // by the allocation, so the caller does not release it.
            SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            // The Java constructor runs only after SetHandle, so the Java object already has its
            // managed peer attached if the constructor calls back into managed code.
            _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
            } finally {
            }
        }


        /// <summary>
        /// Returns the Java method's boolean unchanged; overriding is blocked by sealed, so managed
        /// subclasses cannot change this answer.
        /// </summary>
        [global::Android.Runtime.Register ("isAllowNet", "(Landroid/content/Context;)Z", "")]
        public sealed override unsafe bool IsAllowNet (global::Android.Content.Context context)
        {
            // The key joins the Java method name and its JNI signature;
            // "(Landroid/content/Context;)Z" reads as one Context argument returning boolean, and
            // a wrong signature makes the method lookup fail.
            const string __id = "isAllowNet.(Landroid/content/Context;)Z";

            try {
                // stackalloc keeps the argument array off the managed heap; it lives only until
                // this method returns, which is long enough for the synchronous call.
                var __args = stackalloc JniArgumentValue [1];
                // A null context is sent as IntPtr.Zero, which the Java method receives as null.
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                // The nonvirtual call runs the Java class's own isAllowNet even when the Java
                // object is a subclass overriding it.
                var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, __args);
                return __rm;
            } finally {
            }
        }

        /// <summary>
        /// The signature "(Context;I;String)V" fixes the argument order used below: context at
        /// index 0, statusCode at 1, appId at 2.
        /// </summary>
        [global::Android.Runtime.Register ("onBind", "(Landroid/content/Context;ILjava/lang/String;)V", "")]
        public sealed override unsafe void OnBind (global::Android.Content.Context context, int statusCode, string appId)
        {
            const string __id = "onBind.(Landroid/content/Context;ILjava/lang/String;)V";

            // The Java string is created before the try block, so the finally block only releases
            // a reference that was actually created.
            IntPtr native_appId = JNIEnv.NewString (appId);
            try {
                var __args = stackalloc JniArgumentValue [3];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (statusCode);
                // Passes the local string reference itself; the Java method sees a
                // java.lang.String holding the same characters as appId.
                __args [2] = new JniArgumentValue (native_appId);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                // Releasing the local reference only after the call keeps it valid during the
                // call, and doing it in finally stops local references from piling up when the
                // call throws.
                JNIEnv.DeleteLocalRef (native_appId);
            }
        }

        /// <summary>
        /// Five arguments are packed, so __args must have exactly five slots matching the
        /// signature: Context, int, List, List, String.
        /// </summary>
        [global::Android.Runtime.Register ("onDelAlias", "(Landroid/content/Context;ILjava/util/List;Ljava/util/List;Ljava/lang/String;)V", "")]
        public sealed override unsafe void OnDelAlias (global::Android.Content.Context context, int statusCode, global::System.Collections.Generic.IList<string> sucessAliases, global::System.Collections.Generic.IList<string> failAliases, string requestId)
        {
            const string __id = "onDelAlias.(Landroid/content/Context;ILjava/util/List;Ljava/util/List;Ljava/lang/String;)V";

            // ToLocalJniHandle builds a Java List from the managed list and returns a new local
            // reference, which this method now owns and must delete.
            IntPtr native_sucessAliases = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (sucessAliases);
            IntPtr native_failAliases = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (failAliases);
            // All three local references are created before the try, so an exception while
            // creating a later one leaves the earlier ones unreleased.
            IntPtr native_requestId = JNIEnv.NewString (requestId);
            try {
                var __args = stackalloc JniArgumentValue [5];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (statusCode);
                __args [2] = new JniArgumentValue (native_sucessAliases);
                __args [3] = new JniArgumentValue (native_failAliases);
                __args [4] = new JniArgumentValue (native_requestId);
                // The list and string references must stay alive until this call returns, which is
                // why the deletes come only in the finally block.
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                // Each handle created above is released exactly once here, one DeleteLocalRef per
                // ToLocalJniHandle or NewString call.
                JNIEnv.DeleteLocalRef (native_sucessAliases);
                JNIEnv.DeleteLocalRef (native_failAliases);
                JNIEnv.DeleteLocalRef (native_requestId);
            }
        }

        /// <summary>
        /// Same argument pattern as OnDelAlias: two string lists and a request id follow the
        /// context and status code, in that order.
        /// </summary>
        [global::Android.Runtime.Register ("onDelTags", "(Landroid/content/Context;ILjava/util/List;Ljava/util/List;Ljava/lang/String;)V", "")]
        public sealed override unsafe void OnDelTags (global::Android.Content.Context context, int statusCode, global::System.Collections.Generic.IList<string> sucessTags, global::System.Collections.Generic.IList<string> failTags, string requestId)
        {
            const string __id = "onDelTags.(Landroid/content/Context;ILjava/util/List;Ljava/util/List;Ljava/lang/String;)V";

            // Both tag lists become separate local Java List references, in the same order as the
            // parameters.
            IntPtr native_sucessTags = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (sucessTags);
            IntPtr native_failTags = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (failTags);
            IntPtr native_requestId = JNIEnv.NewString (requestId);
            try {
                var __args = stackalloc JniArgumentValue [5];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (statusCode);
                __args [2] = new JniArgumentValue (native_sucessTags);
                __args [3] = new JniArgumentValue (native_failTags);
                __args [4] = new JniArgumentValue (native_requestId);
                // The nonvirtual call always runs the receiver class's own onDelTags body with the
                // converted lists.
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_sucessTags);
                JNIEnv.DeleteLocalRef (native_failTags);
                JNIEnv.DeleteLocalRef (native_requestId);
            }
        }

        /// <summary>
        /// Takes one tag list instead of two, so the array shrinks to four slots: Context, int,
        /// List, String.
        /// </summary>
        [global::Android.Runtime.Register ("onListTags", "(Landroid/content/Context;ILjava/util/List;Ljava/lang/String;)V", "")]
        public sealed override unsafe void OnListTags (global::Android.Content.Context context, int statusCode, global::System.Collections.Generic.IList<string> tags, string requestId)
        {
            const string __id = "onListTags.(Landroid/content/Context;ILjava/util/List;Ljava/lang/String;)V";

            // The one list reference made here is paired with the single DeleteLocalRef for
            // native_tags in the finally block.
            IntPtr native_tags = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (tags);
            IntPtr native_requestId = JNIEnv.NewString (requestId);
            try {
                var __args = stackalloc JniArgumentValue [4];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (statusCode);
                __args [2] = new JniArgumentValue (native_tags);
                __args [3] = new JniArgumentValue (native_requestId);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_tags);
                JNIEnv.DeleteLocalRef (native_requestId);
            }
        }

        /// <summary>
        /// In this signature the string comes second and the primitive values last,
        /// "(Context;String;I;Z)V", so the slots differ from the status-code callbacks.
        /// </summary>
        [global::Android.Runtime.Register ("onLog", "(Landroid/content/Context;Ljava/lang/String;IZ)V", "")]
        public sealed override unsafe void OnLog (global::Android.Content.Context context, string logMsg, int level, bool isServerLog)
        {
            const string __id = "onLog.(Landroid/content/Context;Ljava/lang/String;IZ)V";

            // Only logMsg needs a local reference; level and isServerLog are primitives copied
            // into the argument slots.
            IntPtr native_logMsg = JNIEnv.NewString (logMsg);
            try {
                var __args = stackalloc JniArgumentValue [4];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (native_logMsg);
                __args [2] = new JniArgumentValue (level);
                // The bool is sent as a JNI boolean in the last slot, matching the trailing Z in
                // the signature.
                __args [3] = new JniArgumentValue (isServerLog);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_logMsg);
            }
        }

        /// <summary>
        /// Returns the Java method's boolean result unchanged to the managed caller.
        /// </summary>
        [global::Android.Runtime.Register ("onNotificationMessageArrived", "(Landroid/content/Context;Lcom/selvabex/push/model/UPSNotificationMessage;)Z", "")]
        public sealed override unsafe bool OnNotificationMessageArrived (global::Android.Content.Context context, global::Selvabex.Push.Models.UPSNotificationMessage msg)
        {
            const string __id = "onNotificationMessageArrived.(Landroid/content/Context;Lcom/selvabex/push/model/UPSNotificationMessage;)Z";

            try {
                var __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                // The message is passed by its existing Java handle, with no conversion, so there
                // is no local reference to release and the finally block is empty.
                __args [1] = new JniArgumentValue ((msg == null) ? IntPtr.Zero : ((global::Java.Lang.Object) msg).Handle);
                // A Java exception thrown here propagates to the managed caller; no handles were
                // created that need releasing.
                var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, __args);
                return __rm;
            } finally {
            }
        }

        /// <summary>
        /// Same three-slot layout as OnBind, with requestId taking the string position.
        /// </summary>
        [global::Android.Runtime.Register ("onPublish", "(Landroid/content/Context;ILjava/lang/String;)V", "")]
        public sealed override unsafe void OnPublish (global::Android.Content.Context context, int statusCode, string requestId)
        {
            const string __id = "onPublish.(Landroid/content/Context;ILjava/lang/String;)V";

            // requestId is the only argument that allocates a local reference in this method.
            IntPtr native_requestId = JNIEnv.NewString (requestId);
            try {
                var __args = stackalloc JniArgumentValue [3];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (statusCode);
                __args [2] = new JniArgumentValue (native_requestId);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_requestId);
            }
        }

        /// <summary>
        /// Same five-slot layout as OnDelAlias, but it calls onSetAlias.
        /// </summary>
        [global::Android.Runtime.Register ("onSetAlias", "(Landroid/content/Context;ILjava/util/List;Ljava/util/List;Ljava/lang/String;)V", "")]
        public sealed override unsafe void OnSetAlias (global::Android.Content.Context context, int statusCode, global::System.Collections.Generic.IList<string> sucessAliases, global::System.Collections.Generic.IList<string> failAliases, string requestId)
        {
            const string __id = "onSetAlias.(Landroid/content/Context;ILjava/util/List;Ljava/util/List;Ljava/lang/String;)V";

            // The success list goes into slot 2 and the failure list into slot 3; swapping them
            // would swap their meaning on the Java side.
            IntPtr native_sucessAliases = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (sucessAliases);
            IntPtr native_failAliases = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (failAliases);
            IntPtr native_requestId = JNIEnv.NewString (requestId);
            try {
                var __args = stackalloc JniArgumentValue [5];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (statusCode);
                __args [2] = new JniArgumentValue (native_sucessAliases);
                __args [3] = new JniArgumentValue (native_failAliases);
                __args [4] = new JniArgumentValue (native_requestId);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_sucessAliases);
                JNIEnv.DeleteLocalRef (native_failAliases);
                JNIEnv.DeleteLocalRef (native_requestId);
            }
        }

        /// <summary>
        /// Same five-slot layout as OnDelTags, but it calls onSetTags.
        /// </summary>
        [global::Android.Runtime.Register ("onSetTags", "(Landroid/content/Context;ILjava/util/List;Ljava/util/List;Ljava/lang/String;)V", "")]
        public sealed override unsafe void OnSetTags (global::Android.Content.Context context, int statusCode, global::System.Collections.Generic.IList<string> sucessTags, global::System.Collections.Generic.IList<string> failTags, string requestId)
        {
            const string __id = "onSetTags.(Landroid/content/Context;ILjava/util/List;Ljava/util/List;Ljava/lang/String;)V";

            // Three local references are created here and all three are released after the call.
            IntPtr native_sucessTags = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (sucessTags);
            IntPtr native_failTags = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (failTags);
            IntPtr native_requestId = JNIEnv.NewString (requestId);
            try {
                var __args = stackalloc JniArgumentValue [5];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (statusCode);
                __args [2] = new JniArgumentValue (native_sucessTags);
                __args [3] = new JniArgumentValue (native_failTags);
                __args [4] = new JniArgumentValue (native_requestId);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_sucessTags);
                JNIEnv.DeleteLocalRef (native_failTags);
                JNIEnv.DeleteLocalRef (native_requestId);
            }
        }

        /// <summary>
        /// Both arguments already have Java handles, so the call needs no conversion and no
        /// cleanup.
        /// </summary>
        [global::Android.Runtime.Register ("onTransmissionMessage", "(Landroid/content/Context;Lcom/selvabex/push/model/UnvarnishedMessage;)V", "")]
        public sealed override unsafe void OnTransmissionMessage (global::Android.Content.Context context, global::Selvabex.Push.Models.UnvarnishedMessage unvarnishedMessage)
        {
            const string __id = "onTransmissionMessage.(Landroid/content/Context;Lcom/selvabex/push/model/UnvarnishedMessage;)V";

            try {
                var __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                // A null message becomes IntPtr.Zero and reaches the Java method as null.
                __args [1] = new JniArgumentValue ((unvarnishedMessage == null) ? IntPtr.Zero : ((global::Java.Lang.Object) unvarnishedMessage).Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
            }
        }

        /// <summary>
        /// Same three-slot layout and string handling as OnBind, but it calls onUnBind.
        /// </summary>
        [global::Android.Runtime.Register ("onUnBind", "(Landroid/content/Context;ILjava/lang/String;)V", "")]
        public sealed override unsafe void OnUnBind (global::Android.Content.Context context, int statusCode, string appId)
        {
            const string __id = "onUnBind.(Landroid/content/Context;ILjava/lang/String;)V";

            // appId's local reference is released in the finally block below after the call.
            IntPtr native_appId = JNIEnv.NewString (appId);
            try {
                var __args = stackalloc JniArgumentValue [3];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (statusCode);
                __args [2] = new JniArgumentValue (native_appId);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_appId);
            }
        }

        /// <summary>
        /// The shared member table every call in this class uses; it resolves the Java class by
        /// name and caches method IDs looked up by the __id keys.
        /// </summary>
        internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/selvabex/push/sdk/OpenClientPushMessageReceiver", typeof (OpenClientPushMessageReceiver));
    }
    
    /// <summary>
    /// Maps the same Java class name to a concrete managed type, so a Java receiver object with no
    /// managed subclass of its own can still be wrapped and called.
    /// </summary>
    [global::Android.Runtime.Register ("com/selvabex/push/sdk/OpenClientPushMessageReceiver", DoNotGenerateAcw=true)]
    internal class OpenClientPushMessageReceiverInvoker : global::Selvabex.Push.SDK.OpenClientPushMessageReceiver {

        /// <summary>
        /// The only constructor takes an existing handle, so invoker instances always wrap a Java
        /// object that already exists.
        /// </summary>
        public OpenClientPushMessageReceiverInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// The third Register argument names the connector used to route Java calls of this method
        /// to managed overrides.
        /// </summary>
        [global::Android.Runtime.Register ("onNotificationMessageClicked", "(Landroid/content/Context;Lcom/selvabex/push/model/UPSNotificationMessage;)V", "GetOnNotificationMessageClicked_Landroid_content_Context_Lcom_selvabex_push_model_UPSNotificationMessage_Handler")]
        public override unsafe void OnNotificationMessageClicked (global::Android.Content.Context p0, global::Selvabex.Push.Models.UPSNotificationMessage p1)
        {
            const string __id = "onNotificationMessageClicked.(Landroid/content/Context;Lcom/selvabex/push/model/UPSNotificationMessage;)V";

            try {
                var __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                __args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
                // Unlike the sealed callbacks, this call is dispatched virtually, so it runs
                // whichever onNotificationMessageClicked the wrapped Java object's class defines.
                _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
            } finally {
            }
        }

        /// <summary>
        /// Forwards the registration id string to the Java object's own implementation of the
        /// abstract method.
        /// </summary>
        [global::Android.Runtime.Register ("onReceiveRegId", "(Landroid/content/Context;Ljava/lang/String;)V", "GetOnReceiveRegId_Landroid_content_Context_Ljava_lang_String_Handler")]
        public override unsafe void OnReceiveRegId (global::Android.Content.Context p0, string p1)
        {
            const string __id = "onReceiveRegId.(Landroid/content/Context;Ljava/lang/String;)V";

            // The string is converted before the try block and released after the call, the same
            // pattern as the base class's callbacks.
            IntPtr native_p1 = JNIEnv.NewString (p1);
            try {
                var __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                __args [1] = new JniArgumentValue (native_p1);
                _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
            } finally {
                // Releasing the reference here keeps repeated calls from filling the local
                // reference table.
                JNIEnv.DeleteLocalRef (native_p1);
            }
        }

        /// <summary>
        /// new hides the base _members, so lookups and ThresholdType on invoker instances report
        /// the invoker type while using the same Java class.
        /// </summary>
        internal static readonly new global::Java.Interop.JniPeerMembers _members = new global::Java.Interop.JniPeerMembers ("com/selvabex/push/sdk/OpenClientPushMessageReceiver", typeof (OpenClientPushMessageReceiverInvoker));
    }
}

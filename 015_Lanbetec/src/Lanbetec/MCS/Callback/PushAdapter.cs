/*
 * Wraps the Java class com/coloros/mcssdk/callback/PushAdapter so managed code can create it, call
 * its void callback methods and override them. Calls cross JNI in both directions through the
 * shared static _members. A managed call to one of the public virtual methods turns its arguments
 * into JNI values, invokes the Java method and frees any local reference it made. A call from Java
 * enters through the matching static n_ method, which finds the managed object, converts the
 * arguments and calls the virtual method, so a subclass override runs. Each n_ method reaches the
 * runtime as a delegate, built lazily by the Get…Handler method that its Register attribute names.
 */
using Android.Runtime;
using Java.Interop;
using System;
using System.Collections.Generic;
using Lanbetec.MCS.Mode;

namespace Lanbetec.MCS.Callback
{
    /// <summary>
    /// Binds this class to the Java class name; DoNotGenerateAcw = true stops a Java wrapper class
    /// from being produced for PushAdapter itself, because the Java class already exists.
    /// </summary>
    [global::Android.Runtime.Register("com/coloros/mcssdk/callback/PushAdapter", DoNotGenerateAcw = true)]
    public class PushAdapter : global::Java.Lang.Object, global::Lanbetec.MCS.Callback.IPushCallback
    {
        /// <summary>
        /// Holds the JNI class reference and caches method IDs for
        /// com/coloros/mcssdk/callback/PushAdapter; the constructor and every method call below go
        /// through this one static instance, which all PushAdapter objects share.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers("com/coloros/mcssdk/callback/PushAdapter", typeof(PushAdapter));
        internal static IntPtr class_ref
        {
            // Raw JNI handle of the Java class, read from the same peer type that _members holds.
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            // Gives the Java.Lang.Object base this class's shared members, so the base's JNI work
            // uses PushAdapter's Java class.
            get { return _members; }
        }

        protected override IntPtr ThresholdClass
        {
            // Both threshold values come from _members, so they always name the Java PushAdapter
            // class and the managed PushAdapter type, whatever subclass the instance actually is.
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps a Java object that already exists instead of creating one; transfer tells the base
        /// whether the wrapper takes over javaReference or leaves it with the caller.
        /// </summary>
        protected PushAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The base call starts with no handle. If Handle is already non-zero afterward, the
        /// runtime is attaching this managed object to a Java object that the Java side created
        /// first, so the constructor returns instead of creating a second Java instance.
        /// </summary>
        [global::Android.Runtime.Register(".ctor", "()V", "")]
        public unsafe PushAdapter() : base(global::System.IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != global::System.IntPtr.Zero) return;

            // StartCreateInstance receives this.GetType(), so for a managed subclass the Java
            // object comes from that subclass's Java class rather than from PushAdapter's.
            JniObjectReference o = _members.InstanceMethods.StartCreateInstance("()V", this.GetType(), null);
            // TransferLocalRef hands the local reference to this wrapper, which keeps its own
            // reference and releases the local one. The handle is set before FinishCreateInstance
            // runs the Java ()V constructor, so a callback made from inside that constructor can
            // already find this managed object.
            SetHandle(o.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        /// <summary>
        /// Cached delegate for onGetAliases; it is null until its handler first runs, and every
        /// later request gets the same delegate.
        /// </summary>
        static Delegate cb_onGetAliases_ILjava_util_List_;

        #pragma warning disable 0169
        /// <summary>
        /// The Register attribute on OnGetAliases names this method, and the runtime uses it to get
        /// the native entry point when a managed subclass's override is registered with Java.
        /// JNINativeWrapper.CreateDelegate wraps n_OnGetAliases_ILjava_util_List_ so that managed
        /// exceptions are handled at the JNI boundary.
        /// </summary>
        static Delegate GetOnGetAliases_ILjava_util_List_Handler()
        {
            if (cb_onGetAliases_ILjava_util_List_ == null)
                cb_onGetAliases_ILjava_util_List_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, IntPtr>)n_OnGetAliases_ILjava_util_List_);
            return cb_onGetAliases_ILjava_util_List_;
        }

        /// <summary>
        /// Called from Java with the JNI environment, the Java object and the two Java arguments.
        /// Each reference is read with DoNotTransfer because JNI owns these local references and
        /// frees them when the call returns; taking ownership would release them a second time.
        /// </summary>
        static void n_OnGetAliases_ILjava_util_List_(IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.PushAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Converts the Java list handle into an IList of SubscribeResult without taking
            // ownership of the handle.
            global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle(native_p1, JniHandleOwnership.DoNotTransfer);
            // The call goes through the virtual method, so a subclass override of OnGetAliases
            // receives the converted arguments.
            __this.OnGetAliases(p0, (global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult>)p1);
        }
        #pragma warning restore 0169

        /// <summary>
        /// The JNI signature (ILjava/util/List;)V reads as an int, then a java.util.List, returning
        /// void; the third string names the handler method above.
        /// </summary>
        [global::Android.Runtime.Register("onGetAliases", "(ILjava/util/List;)V", "GetOnGetAliases_ILjava_util_List_Handler")]
        public virtual unsafe void OnGetAliases(int p0, global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1)
        {
            // Makes a JNI local reference for the list that this method owns, which is why the
            // finally block deletes it.
            IntPtr local_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle(p1);
            try
            {

                // Two stack slots, one per Java parameter in signature order: slot 0 holds the int
                // and slot 1 the list reference.
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(p0);
                __args[1] = new JniArgumentValue(local_p1);
                // The key is the Java method name, a dot and its JNI signature. For a plain
                // PushAdapter the Java method is called virtually. For a managed subclass whose
                // override reaches here through base.OnGetAliases, the call goes nonvirtually to
                // PushAdapter's own Java method, so it does not loop back into the override.
                _members.InstanceMethods.InvokeVirtualVoidMethod("onGetAliases.(ILjava/util/List;)V", this, __args);
            }
            finally
            {
                // Also runs when the Java call throws, so the list reference is freed either way;
                // JNI allows only a limited number of live local references per native frame.
                global::Android.Runtime.JNIEnv.DeleteLocalRef(local_p1);
            }
        }

        /// <summary>
        /// Cached delegate for onGetNotificationStatus, created on the first request by the handler
        /// below.
        /// </summary>
        static Delegate cb_onGetNotificationStatus_II;

        #pragma warning disable 0169
        static Delegate GetOnGetNotificationStatus_IIHandler()
        {
            // The cast to Action<IntPtr, IntPtr, int, int> matches the native entry point: JNI
            // environment, Java object, then the two Java int arguments.
            if (cb_onGetNotificationStatus_II == null)
                cb_onGetNotificationStatus_II = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, int>)n_OnGetNotificationStatus_II);
            return cb_onGetNotificationStatus_II;
        }

        static void n_OnGetNotificationStatus_II(IntPtr jnienv, IntPtr native__this, int p0, int p1)
        {
            // Both Java arguments are plain ints, so only the Java object needs converting before
            // the virtual call.
            var __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.PushAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OnGetNotificationStatus(p0, p1);
        }
        #pragma warning restore 0169

        [global::Android.Runtime.Register("onGetNotificationStatus", "(II)V", "GetOnGetNotificationStatus_IIHandler")]
        public virtual unsafe void OnGetNotificationStatus(int p0, int p1)
        {

            // No reference argument is created here, so unlike the list and string methods there
            // is no try/finally and nothing to delete.
            JniArgumentValue* __args = stackalloc JniArgumentValue[2];
            __args[0] = new JniArgumentValue(p0);
            __args[1] = new JniArgumentValue(p1);
            // Signature (II)V means two ints and a void return; dispatch follows the same virtual
            // or nonvirtual rule as onGetAliases.
            _members.InstanceMethods.InvokeVirtualVoidMethod("onGetNotificationStatus.(II)V", this, __args);
        }

        /// <summary>
        /// Cached delegate for onGetPushStatus; this group has the same two-int shape as
        /// onGetNotificationStatus.
        /// </summary>
        static Delegate cb_onGetPushStatus_II;

        #pragma warning disable 0169
        static Delegate GetOnGetPushStatus_IIHandler()
        {
            if (cb_onGetPushStatus_II == null)
                cb_onGetPushStatus_II = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, int>)n_OnGetPushStatus_II);
            return cb_onGetPushStatus_II;
        }

        static void n_OnGetPushStatus_II(IntPtr jnienv, IntPtr native__this, int p0, int p1)
        {
            // native__this is looked up with DoNotTransfer, so the managed wrapper does not take
            // over the reference that Java passed in.
            var __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.PushAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OnGetPushStatus(p0, p1);
        }
        #pragma warning restore 0169

        [global::Android.Runtime.Register("onGetPushStatus", "(II)V", "GetOnGetPushStatus_IIHandler")]
        public virtual unsafe void OnGetPushStatus(int p0, int p1)
        {

            // p0 and p1 fill slots 0 and 1 in the order of the (II)V signature; swapping these
            // lines would swap the Java arguments.
            JniArgumentValue* __args = stackalloc JniArgumentValue[2];
            __args[0] = new JniArgumentValue(p0);
            __args[1] = new JniArgumentValue(p1);
            _members.InstanceMethods.InvokeVirtualVoidMethod("onGetPushStatus.(II)V", this, __args);
        }

        /// <summary>
        /// Cached delegate for onGetTags; its handler, entry point and method follow the
        /// list-passing shape of onGetAliases.
        /// </summary>
        static Delegate cb_onGetTags_ILjava_util_List_;

        #pragma warning disable 0169
        static Delegate GetOnGetTags_ILjava_util_List_Handler()
        {
            if (cb_onGetTags_ILjava_util_List_ == null)
                cb_onGetTags_ILjava_util_List_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, IntPtr>)n_OnGetTags_ILjava_util_List_);
            return cb_onGetTags_ILjava_util_List_;
        }

        static void n_OnGetTags_ILjava_util_List_(IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.PushAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The Java list arrives as a borrowed handle; DoNotTransfer leaves its release to JNI
            // when this call returns.
            global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle(native_p1, JniHandleOwnership.DoNotTransfer);
            __this.OnGetTags(p0, (global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult>)p1);
        }
        #pragma warning restore 0169

        [global::Android.Runtime.Register("onGetTags", "(ILjava/util/List;)V", "GetOnGetTags_ILjava_util_List_Handler")]
        public virtual unsafe void OnGetTags(int p0, global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1)
        {
            // The local reference made here belongs to this method, and the finally block below
            // releases it after the Java call.
            IntPtr local_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle(p1);
            try
            {

                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(p0);
                __args[1] = new JniArgumentValue(local_p1);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onGetTags.(ILjava/util/List;)V", this, __args);
            }
            finally
            {
                global::Android.Runtime.JNIEnv.DeleteLocalRef(local_p1);
            }
        }

        /// <summary>
        /// Cached delegate for onGetUserAccounts, reused after the first call to its handler.
        /// </summary>
        static Delegate cb_onGetUserAccounts_ILjava_util_List_;

        #pragma warning disable 0169
        static Delegate GetOnGetUserAccounts_ILjava_util_List_Handler()
        {
            // The last IntPtr in the Action type carries the Java list reference, matching the
            // java.util.List parameter in the registered signature.
            if (cb_onGetUserAccounts_ILjava_util_List_ == null)
                cb_onGetUserAccounts_ILjava_util_List_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, IntPtr>)n_OnGetUserAccounts_ILjava_util_List_);
            return cb_onGetUserAccounts_ILjava_util_List_;
        }

        static void n_OnGetUserAccounts_ILjava_util_List_(IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.PushAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle(native_p1, JniHandleOwnership.DoNotTransfer);
            // Same conversion as onGetAliases; the virtual call lets a subclass override receive
            // the IList.
            __this.OnGetUserAccounts(p0, (global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult>)p1);
        }
        #pragma warning restore 0169

        [global::Android.Runtime.Register("onGetUserAccounts", "(ILjava/util/List;)V", "GetOnGetUserAccounts_ILjava_util_List_Handler")]
        public virtual unsafe void OnGetUserAccounts(int p0, global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1)
        {
            IntPtr local_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle(p1);
            try
            {

                // Slot order follows (ILjava/util/List;)V: the int first, then the list reference.
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(p0);
                __args[1] = new JniArgumentValue(local_p1);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onGetUserAccounts.(ILjava/util/List;)V", this, __args);
            }
            finally
            {
                global::Android.Runtime.JNIEnv.DeleteLocalRef(local_p1);
            }
        }

        /// <summary>
        /// Cached delegate for onRegister, whose second Java argument is a String rather than a
        /// List.
        /// </summary>
        static Delegate cb_onRegister_ILjava_lang_String_;

        #pragma warning disable 0169
        static Delegate GetOnRegister_ILjava_lang_String_Handler()
        {
            if (cb_onRegister_ILjava_lang_String_ == null)
                cb_onRegister_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, IntPtr>)n_OnRegister_ILjava_lang_String_);
            return cb_onRegister_ILjava_lang_String_;
        }

        static void n_OnRegister_ILjava_lang_String_(IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.PushAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // GetString reads the Java string into a managed string; DoNotTransfer is used because
            // the reference still belongs to the JNI call.
            string p1 = global::Android.Runtime.JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer);
            __this.OnRegister(p0, p1);
        }
        #pragma warning restore 0169

        [global::Android.Runtime.Register("onRegister", "(ILjava/lang/String;)V", "GetOnRegister_ILjava_lang_String_Handler")]
        public virtual unsafe void OnRegister(int p0, string p1)
        {
            // NewString creates a Java String as a local reference owned by this method; the
            // finally block deletes it after the call, whether or not the call throws.
            IntPtr native_p1 = global::Android.Runtime.JNIEnv.NewString(p1);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(p0);
                __args[1] = new JniArgumentValue(native_p1);
                // Signature (ILjava/lang/String;)V means an int and a java.lang.String with a void
                // return.
                _members.InstanceMethods.InvokeVirtualVoidMethod("onRegister.(ILjava/lang/String;)V", this, __args);
            }
            finally
            {
                global::Android.Runtime.JNIEnv.DeleteLocalRef(native_p1);
            }
        }

        /// <summary>
        /// Cached delegate for onSetAliases, filled on the first handler request.
        /// </summary>
        static Delegate cb_onSetAliases_ILjava_util_List_;

        #pragma warning disable 0169
        static Delegate GetOnSetAliases_ILjava_util_List_Handler()
        {
            if (cb_onSetAliases_ILjava_util_List_ == null)
                cb_onSetAliases_ILjava_util_List_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, IntPtr>)n_OnSetAliases_ILjava_util_List_);
            return cb_onSetAliases_ILjava_util_List_;
        }

        static void n_OnSetAliases_ILjava_util_List_(IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.PushAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle(native_p1, JniHandleOwnership.DoNotTransfer);
            // The list is converted without ownership before the virtual call, as in the other
            // list callbacks.
            __this.OnSetAliases(p0, (global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult>)p1);
        }
        #pragma warning restore 0169

        [global::Android.Runtime.Register("onSetAliases", "(ILjava/util/List;)V", "GetOnSetAliases_ILjava_util_List_Handler")]
        public virtual unsafe void OnSetAliases(int p0, global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1)
        {
            // This local reference must be released by this method, so the call below sits inside
            // try/finally.
            IntPtr local_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle(p1);
            try
            {

                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(p0);
                __args[1] = new JniArgumentValue(local_p1);
                // Key and slots match (ILjava/util/List;)V; a different signature string would not
                // find the Java method.
                _members.InstanceMethods.InvokeVirtualVoidMethod("onSetAliases.(ILjava/util/List;)V", this, __args);
            }
            finally
            {
                global::Android.Runtime.JNIEnv.DeleteLocalRef(local_p1);
            }
        }

        /// <summary>
        /// Cached delegate for onSetPushTime; its string-passing shape matches onRegister.
        /// </summary>
        static Delegate cb_onSetPushTime_ILjava_lang_String_;

        #pragma warning disable 0169
        static Delegate GetOnSetPushTime_ILjava_lang_String_Handler()
        {
            if (cb_onSetPushTime_ILjava_lang_String_ == null)
                cb_onSetPushTime_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, IntPtr>)n_OnSetPushTime_ILjava_lang_String_);
            return cb_onSetPushTime_ILjava_lang_String_;
        }

        static void n_OnSetPushTime_ILjava_lang_String_(IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.PushAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Converts the borrowed Java string before calling the virtual method.
            string p1 = global::Android.Runtime.JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer);
            __this.OnSetPushTime(p0, p1);
        }
        #pragma warning restore 0169

        [global::Android.Runtime.Register("onSetPushTime", "(ILjava/lang/String;)V", "GetOnSetPushTime_ILjava_lang_String_Handler")]
        public virtual unsafe void OnSetPushTime(int p0, string p1)
        {
            // The new Java string is a local reference that this method must delete, and the
            // finally block does so.
            IntPtr native_p1 = global::Android.Runtime.JNIEnv.NewString(p1);
            try
            {

                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(p0);
                __args[1] = new JniArgumentValue(native_p1);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onSetPushTime.(ILjava/lang/String;)V", this, __args);
            }
            finally
            {
                global::Android.Runtime.JNIEnv.DeleteLocalRef(native_p1);
            }
        }

        /// <summary>
        /// Cached delegate for onSetTags, built once by the handler below.
        /// </summary>
        static Delegate cb_onSetTags_ILjava_util_List_;

        #pragma warning disable 0169
        static Delegate GetOnSetTags_ILjava_util_List_Handler()
        {
            if (cb_onSetTags_ILjava_util_List_ == null)
                cb_onSetTags_ILjava_util_List_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, IntPtr>)n_OnSetTags_ILjava_util_List_);
            return cb_onSetTags_ILjava_util_List_;
        }

        static void n_OnSetTags_ILjava_util_List_(IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.PushAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle(native_p1, JniHandleOwnership.DoNotTransfer);
            // A subclass override of OnSetTags receives the list converted here.
            __this.OnSetTags(p0, (global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult>)p1);
        }
        #pragma warning restore 0169

        [global::Android.Runtime.Register("onSetTags", "(ILjava/util/List;)V", "GetOnSetTags_ILjava_util_List_Handler")]
        public virtual unsafe void OnSetTags(int p0, global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1)
        {
            IntPtr local_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle(p1);
            try
            {

                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(p0);
                __args[1] = new JniArgumentValue(local_p1);
                // Dispatch is virtual for a plain PushAdapter and nonvirtual when reached from a
                // subclass's base call.
                _members.InstanceMethods.InvokeVirtualVoidMethod("onSetTags.(ILjava/util/List;)V", this, __args);
            }
            finally
            {
                global::Android.Runtime.JNIEnv.DeleteLocalRef(local_p1);
            }
        }

        /// <summary>
        /// Cached delegate for onSetUserAccounts, built once and then reused.
        /// </summary>
        static Delegate cb_onSetUserAccounts_ILjava_util_List_;

        #pragma warning disable 0169
        static Delegate GetOnSetUserAccounts_ILjava_util_List_Handler()
        {
            if (cb_onSetUserAccounts_ILjava_util_List_ == null)
                cb_onSetUserAccounts_ILjava_util_List_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, IntPtr>)n_OnSetUserAccounts_ILjava_util_List_);
            return cb_onSetUserAccounts_ILjava_util_List_;
        }

        static void n_OnSetUserAccounts_ILjava_util_List_(IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            // The Java object is looked up without ownership, and the list is wrapped without
            // ownership.
            var __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.PushAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle(native_p1, JniHandleOwnership.DoNotTransfer);
            __this.OnSetUserAccounts(p0, (global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult>)p1);
        }
        #pragma warning restore 0169

        [global::Android.Runtime.Register("onSetUserAccounts", "(ILjava/util/List;)V", "GetOnSetUserAccounts_ILjava_util_List_Handler")]
        public virtual unsafe void OnSetUserAccounts(int p0, global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1)
        {
            IntPtr local_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle(p1);
            try
            {

                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(p0);
                __args[1] = new JniArgumentValue(local_p1);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onSetUserAccounts.(ILjava/util/List;)V", this, __args);
            }
            finally
            {
                // Frees the list's local reference once the Java call has finished or thrown.
                global::Android.Runtime.JNIEnv.DeleteLocalRef(local_p1);
            }
        }

        /// <summary>
        /// Cached delegate for onUnRegister, the only callback here with a single argument.
        /// </summary>
        static Delegate cb_onUnRegister_I;

        #pragma warning disable 0169
        static Delegate GetOnUnRegister_IHandler()
        {
            // Action<IntPtr, IntPtr, int> has one fewer parameter than the other entry points
            // because (I)V takes a single int.
            if (cb_onUnRegister_I == null)
                cb_onUnRegister_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int>)n_OnUnRegister_I);
            return cb_onUnRegister_I;
        }

        static void n_OnUnRegister_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            // Only the Java object is converted; the int passes straight through.
            var __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.PushAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.OnUnRegister(p0);
        }
        #pragma warning restore 0169

        [global::Android.Runtime.Register("onUnRegister", "(I)V", "GetOnUnRegister_IHandler")]
        public virtual unsafe void OnUnRegister(int p0)
        {

            // One slot for the lone int parameter of (I)V; no reference is created, so nothing
            // needs freeing.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("onUnRegister.(I)V", this, __args);
        }

        /// <summary>
        /// Cached delegate for onUnsetAliases, built once by its handler.
        /// </summary>
        static Delegate cb_onUnsetAliases_ILjava_util_List_;

        #pragma warning disable 0169
        static Delegate GetOnUnsetAliases_ILjava_util_List_Handler()
        {
            if (cb_onUnsetAliases_ILjava_util_List_ == null)
                cb_onUnsetAliases_ILjava_util_List_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, IntPtr>)n_OnUnsetAliases_ILjava_util_List_);
            return cb_onUnsetAliases_ILjava_util_List_;
        }

        static void n_OnUnsetAliases_ILjava_util_List_(IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.PushAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle(native_p1, JniHandleOwnership.DoNotTransfer);
            // Calls the virtual method, so a subclass override sees the converted list.
            __this.OnUnsetAliases(p0, (global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult>)p1);
        }
        #pragma warning restore 0169

        [global::Android.Runtime.Register("onUnsetAliases", "(ILjava/util/List;)V", "GetOnUnsetAliases_ILjava_util_List_Handler")]
        public virtual unsafe void OnUnsetAliases(int p0, global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1)
        {
            // The list becomes a local reference owned here and deleted in the finally block.
            IntPtr local_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle(p1);
            try
            {

                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(p0);
                __args[1] = new JniArgumentValue(local_p1);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onUnsetAliases.(ILjava/util/List;)V", this, __args);
            }
            finally
            {
                global::Android.Runtime.JNIEnv.DeleteLocalRef(local_p1);
            }
        }

        /// <summary>
        /// Cached delegate for onUnsetTags, built once by its handler.
        /// </summary>
        static Delegate cb_onUnsetTags_ILjava_util_List_;

        #pragma warning disable 0169
        static Delegate GetOnUnsetTags_ILjava_util_List_Handler()
        {
            if (cb_onUnsetTags_ILjava_util_List_ == null)
                cb_onUnsetTags_ILjava_util_List_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, IntPtr>)n_OnUnsetTags_ILjava_util_List_);
            return cb_onUnsetTags_ILjava_util_List_;
        }

        static void n_OnUnsetTags_ILjava_util_List_(IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.PushAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle(native_p1, JniHandleOwnership.DoNotTransfer);
            // Same list conversion as onSetTags, borrowed from JNI rather than owned.
            __this.OnUnsetTags(p0, (global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult>)p1);
        }
        #pragma warning restore 0169

        [global::Android.Runtime.Register("onUnsetTags", "(ILjava/util/List;)V", "GetOnUnsetTags_ILjava_util_List_Handler")]
        public virtual unsafe void OnUnsetTags(int p0, global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1)
        {
            IntPtr local_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle(p1);
            try
            {

                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(p0);
                __args[1] = new JniArgumentValue(local_p1);
                // Signature (ILjava/util/List;)V, with slot 0 for the int and slot 1 for the list.
                _members.InstanceMethods.InvokeVirtualVoidMethod("onUnsetTags.(ILjava/util/List;)V", this, __args);
            }
            finally
            {
                global::Android.Runtime.JNIEnv.DeleteLocalRef(local_p1);
            }
        }

        /// <summary>
        /// Cached delegate for onUnsetUserAccounts, built on the first handler request.
        /// </summary>
        static Delegate cb_onUnsetUserAccounts_ILjava_util_List_;

        #pragma warning disable 0169
        static Delegate GetOnUnsetUserAccounts_ILjava_util_List_Handler()
        {
            if (cb_onUnsetUserAccounts_ILjava_util_List_ == null)
                cb_onUnsetUserAccounts_ILjava_util_List_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, int, IntPtr>)n_OnUnsetUserAccounts_ILjava_util_List_);
            return cb_onUnsetUserAccounts_ILjava_util_List_;
        }

        /// <summary>
        /// Entry point from Java; the references are borrowed and the virtual method is called with
        /// the converted list.
        /// </summary>
        static void n_OnUnsetUserAccounts_ILjava_util_List_(IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.PushAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle(native_p1, JniHandleOwnership.DoNotTransfer);
            __this.OnUnsetUserAccounts(p0, (global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult>)p1);
        }
        #pragma warning restore 0169

        [global::Android.Runtime.Register("onUnsetUserAccounts", "(ILjava/util/List;)V", "GetOnUnsetUserAccounts_ILjava_util_List_Handler")]
        public virtual unsafe void OnUnsetUserAccounts(int p0, global::System.Collections.Generic.IList<Lanbetec.MCS.Mode.SubscribeResult> p1)
        {
            // Creates the list's local reference, which the finally block releases.
            IntPtr local_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle(p1);
            try
            {

                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(p0);
                __args[1] = new JniArgumentValue(local_p1);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onUnsetUserAccounts.(ILjava/util/List;)V", this, __args);
            }
            finally
            {
                // Also runs when the Java call throws, so the reference made above is always
                // released.
                global::Android.Runtime.JNIEnv.DeleteLocalRef(local_p1);
            }
        }
    }
}

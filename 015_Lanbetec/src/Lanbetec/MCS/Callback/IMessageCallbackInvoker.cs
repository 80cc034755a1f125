/*
 * Lets managed code hold a Java object that implements the SDK's message callback, with calls
 * going in both directions. Calls from managed code go through the three ProcessMessage overloads,
 * which look up the Java method on the object's own class and invoke it over JNI. Calls from Java
 * arrive at the static n_ methods, which wrap the raw handles as managed objects and dispatch to
 * the managed ProcessMessage. The constructor validates the handle and keeps a global reference to
 * its class, which Dispose releases.
 */
using System;
using Android.Runtime;

namespace Lanbetec.MCS.Callback
{
	/// <summary>
	/// Wraps a Java object that implements MessageCallback, as IPushCallbackInvoker does for
	/// PushCallback; no Java class is generated for it.
	/// </summary>
	[global::Android.Runtime.Register ("com/coloros/mcssdk/callback/MessageCallback", DoNotGenerateAcw=true)]
	internal class IMessageCallbackInvoker : global::Java.Lang.Object, global::Lanbetec.MCS.Callback.IMessageCallback {

		/// <summary>
		/// Cached delegate for Java-to-managed calls of the AppMessage overload. It stays null
		/// until its handler getter first runs, and one instance then serves every later call.
		/// </summary>
		static Delegate cb_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_AppMessage_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate lazily. JNINativeWrapper.CreateDelegate wraps the static method so
		/// that an exception thrown in managed code is handled at the JNI boundary instead of
		/// unwinding into Java.
		/// </summary>
		static Delegate GetProcessMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_AppMessage_Handler ()
		{
			if (cb_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_AppMessage_ == null)
				cb_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_AppMessage_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_ProcessMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_AppMessage_);
			return cb_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_AppMessage_;
		}

		static void n_ProcessMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_AppMessage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			// Each handle is wrapped with DoNotTransfer, so the JNI references stay owned by the
			// caller and are not released here.
			global::Lanbetec.MCS.Callback.IMessageCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IMessageCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Lanbetec.MCS.Mode.AppMessage p1 = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Mode.AppMessage> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.ProcessMessage (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for the AppMessage overload, resolved on the first managed call and then
		/// reused; IntPtr.Zero marks it as not yet looked up.
		/// </summary>
		IntPtr id_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_AppMessage_;
		public unsafe void ProcessMessage (global::Android.Content.Context p0, global::Lanbetec.MCS.Mode.AppMessage p1)
		{
			// The ID comes from class_ref, the object's concrete class, by name and JNI signature.
			// The three overloads share the Java name and differ only in the type of their second
			// argument.
			if (id_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_AppMessage_ == IntPtr.Zero)
				id_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_AppMessage_ = JNIEnv.GetMethodID (class_ref, "processMessage", "(Landroid/content/Context;Lcom/coloros/mcssdk/mode/AppMessage;)V");
			// Two arguments are packed on the stack as JValues, in Java parameter order, for
			// CallVoidMethod.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_AppMessage_, __args);
		}

		/// <summary>
		/// The same cached-delegate pattern as for AppMessage, here for CommandMessage.
		/// </summary>
		static Delegate cb_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_CommandMessage_;
#pragma warning disable 0169
		static Delegate GetProcessMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_CommandMessage_Handler ()
		{
			if (cb_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_CommandMessage_ == null)
				cb_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_CommandMessage_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_ProcessMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_CommandMessage_);
			return cb_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_CommandMessage_;
		}

		static void n_ProcessMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_CommandMessage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Lanbetec.MCS.Callback.IMessageCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IMessageCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Lanbetec.MCS.Mode.CommandMessage p1 = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Mode.CommandMessage> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.ProcessMessage (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_CommandMessage_;
		public unsafe void ProcessMessage (global::Android.Content.Context p0, global::Lanbetec.MCS.Mode.CommandMessage p1)
		{
			if (id_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_CommandMessage_ == IntPtr.Zero)
				id_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_CommandMessage_ = JNIEnv.GetMethodID (class_ref, "processMessage", "(Landroid/content/Context;Lcom/coloros/mcssdk/mode/CommandMessage;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_CommandMessage_, __args);
		}

		/// <summary>
		/// The same pattern again, for SptDataMessage.
		/// </summary>
		static Delegate cb_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_SptDataMessage_;
#pragma warning disable 0169
		static Delegate GetProcessMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_SptDataMessage_Handler ()
		{
			if (cb_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_SptDataMessage_ == null)
				cb_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_SptDataMessage_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_ProcessMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_SptDataMessage_);
			return cb_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_SptDataMessage_;
		}

		static void n_ProcessMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_SptDataMessage_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Lanbetec.MCS.Callback.IMessageCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IMessageCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Lanbetec.MCS.Mode.SptDataMessage p1 = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Mode.SptDataMessage> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.ProcessMessage (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_SptDataMessage_;
		public unsafe void ProcessMessage (global::Android.Content.Context p0, global::Lanbetec.MCS.Mode.SptDataMessage p1)
		{
			if (id_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_SptDataMessage_ == IntPtr.Zero)
				id_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_SptDataMessage_ = JNIEnv.GetMethodID (class_ref, "processMessage", "(Landroid/content/Context;Lcom/coloros/mcssdk/mode/SptDataMessage;)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_processMessage_Landroid_content_Context_Lcom_coloros_mcssdk_mode_SptDataMessage_, __args);
		}

		/// <summary>
		/// Handle of the interface type itself, as opposed to class_ref; Validate checks instances
		/// against it.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Peer members keyed to the Java interface name and this managed type; JniPeerMembers and
		/// ThresholdType both read from it.
		/// </summary>
		internal static readonly Java.Interop.JniPeerMembers _members = new Java.Interop.JniPeerMembers ("com/coloros/mcssdk/callback/MessageCallback", typeof (IMessageCallbackInvoker));

		public override Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the concrete class held in class_ref, so ThresholdClass is zero once Dispose has
		/// run.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The global class reference is deleted once and then zeroed, so a second Dispose skips
		/// the delete.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Global reference to the wrapped object's runtime class. It is created in the constructor
		/// and owned by this instance until Dispose.
		/// </summary>
		IntPtr class_ref;

		public static new IMessageCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IMessageCallback> (handle, transfer);
		}

		/// <summary>
		/// Runs as the base constructor's argument, so a handle that is not an instance of the
		/// interface throws InvalidCastException, naming both classes, before any wrapping happens.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.coloros.mcssdk.callback.MessageCallback"));
			return handle;
		}

		public IMessageCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, valid only in the current JNI frame.
			// Promoting it to a global one keeps the class usable across later calls, and the
			// local reference is deleted right away.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}
	}
}

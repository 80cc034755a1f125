/*
 * Lets managed code and Java share the Java PushCallback interface in both directions. The
 * interface declares fourteen result callbacks. Each takes an int first argument. Nine of them
 * also take a list of SubscribeResult, two take a string, two take a second int, and one takes
 * nothing more. IPushCallbackInvoker wraps a Java object that implements the interface: each call
 * looks up the Java method ID once, converts managed arguments to JNI values, invokes the Java
 * method and frees any local references it made. In the other direction, each static Get...Handler
 * named in the interface's Register attributes hands out a cached delegate to an n_ method, which
 * finds the managed target from the JNI handle, converts the arguments and forwards the call.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

#pragma warning disable 1591

namespace Lanbetec.MCS.Callback
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']"
	[Register ("com/coloros/mcssdk/callback/PushCallback", "", "Lanbetec.MCS.Callback.IPushCallbackInvoker")]
	public interface IPushCallback : global::Android.Runtime.IJavaObject
	{
		// Metadata.xml XPath interface implementation: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onGetAliases' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List']]"
		[Register ("onGetAliases", "(ILjava/util/List;)V", "GetOnGetAliases_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, LanbetecPush")]
		void OnGetAliases (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1);

		// Metadata.xml XPath interface implementation: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onGetNotificationStatus' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("onGetNotificationStatus", "(II)V", "GetOnGetNotificationStatus_IIHandler:Lanbetec.MCS.Callback.IPushCallbackInvoker, LanbetecPush")]
		void OnGetNotificationStatus (int p0, int p1);

		// Metadata.xml XPath interface implementation: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onGetPushStatus' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("onGetPushStatus", "(II)V", "GetOnGetPushStatus_IIHandler:Lanbetec.MCS.Callback.IPushCallbackInvoker, LanbetecPush")]
		void OnGetPushStatus (int p0, int p1);

		// Metadata.xml XPath interface implementation: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onGetTags' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List']]"
		[Register ("onGetTags", "(ILjava/util/List;)V", "GetOnGetTags_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, LanbetecPush")]
		void OnGetTags (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1);

		// Metadata.xml XPath interface implementation: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onGetUserAccounts' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List']]"
		[Register ("onGetUserAccounts", "(ILjava/util/List;)V", "GetOnGetUserAccounts_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, LanbetecPush")]
		void OnGetUserAccounts (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1);

		// Metadata.xml XPath interface implementation: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onRegister' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String']]"
		[Register ("onRegister", "(ILjava/lang/String;)V", "GetOnRegister_ILjava_lang_String_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, LanbetecPush")]
		void OnRegister (int p0, string? p1);

		// Metadata.xml XPath interface implementation: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onSetAliases' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List']]"
		[Register ("onSetAliases", "(ILjava/util/List;)V", "GetOnSetAliases_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, LanbetecPush")]
		void OnSetAliases (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1);

		// Metadata.xml XPath interface implementation: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onSetPushTime' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String']]"
		[Register ("onSetPushTime", "(ILjava/lang/String;)V", "GetOnSetPushTime_ILjava_lang_String_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, LanbetecPush")]
		void OnSetPushTime (int p0, string? p1);

		// Metadata.xml XPath interface implementation: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onSetTags' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List']]"
		[Register ("onSetTags", "(ILjava/util/List;)V", "GetOnSetTags_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, LanbetecPush")]
		void OnSetTags (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1);

		// Metadata.xml XPath interface implementation: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onSetUserAccounts' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List']]"
		[Register ("onSetUserAccounts", "(ILjava/util/List;)V", "GetOnSetUserAccounts_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, LanbetecPush")]
		void OnSetUserAccounts (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1);

		// Metadata.xml XPath interface implementation: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onUnRegister' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onUnRegister", "(I)V", "GetOnUnRegister_IHandler:Lanbetec.MCS.Callback.IPushCallbackInvoker, LanbetecPush")]
		void OnUnRegister (int p0);

		// Metadata.xml XPath interface implementation: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onUnsetAliases' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List']]"
		[Register ("onUnsetAliases", "(ILjava/util/List;)V", "GetOnUnsetAliases_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, LanbetecPush")]
		void OnUnsetAliases (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1);

		// Metadata.xml XPath interface implementation: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onUnsetTags' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List']]"
		[Register ("onUnsetTags", "(ILjava/util/List;)V", "GetOnUnsetTags_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, LanbetecPush")]
		void OnUnsetTags (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1);

		// Metadata.xml XPath interface implementation: path="/api/package[@name='com.coloros.mcssdk.callback']/interface[@name='PushCallback']/method[@name='onUnsetUserAccounts' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List']]"
		[Register ("onUnsetUserAccounts", "(ILjava/util/List;)V", "GetOnUnsetUserAccounts_ILjava_util_List_Handler:Lanbetec.MCS.Callback.IPushCallbackInvoker, LanbetecPush")]
		void OnUnsetUserAccounts (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1);

	}

	/// <summary>
	/// Wraps a Java object known to implement the Java PushCallback interface so managed code can
	/// call it through IPushCallback. DoNotGenerateAcw=true means no Java-side callable wrapper
	/// class is emitted for this type, because the Java interface it mirrors already exists. Every
	/// instance owns one global class reference, taken in the constructor and released in Dispose,
	/// and keeps its own cache of method IDs.
	/// </summary>
	[global::Android.Runtime.Register ("com/coloros/mcssdk/callback/PushCallback", DoNotGenerateAcw=true)]
	internal class IPushCallbackInvoker : global::Java.Lang.Object, global::Lanbetec.MCS.Callback.IPushCallback {

		/// <summary>
		/// Holds the delegate for Java-to-managed onGetAliases calls. The field is static, so one
		/// delegate serves every registration, and it stays reachable for as long as native code
		/// may hold a pointer to it.
		/// </summary>
		static Delegate? cb_onGetAliases_ILjava_util_List_;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on IPushCallback.OnGetAliases names this method as its connector,
		/// so the runtime asks it for the native callback when it binds a managed implementation.
		/// The cast fixes the native signature: JNIEnv pointer, this handle, the int, and the list
		/// handle.
		/// </summary>
		static Delegate GetOnGetAliases_ILjava_util_List_Handler ()
		{
			// The delegate is made lazily, on first request only. There is no lock, so two threads
			// arriving together may each build one, and the field keeps whichever is written last.
			if (cb_onGetAliases_ILjava_util_List_ == null)
				cb_onGetAliases_ILjava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnGetAliases_ILjava_util_List_);
			return cb_onGetAliases_ILjava_util_List_;
		}

		/// <summary>
		/// Entry point reached when Java calls onGetAliases on an object backed by a managed
		/// implementation.
		/// </summary>
		static void n_OnGetAliases_ILjava_util_List_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			// DoNotTransfer leaves the handle owned by the JNI caller, so the wrapper neither
			// deletes nor takes over the reference. The null-forgiving operator assumes a managed
			// peer exists for this handle.
			global::Lanbetec.MCS.Callback.IPushCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IPushCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Presents the Java list as IList<SubscribeResult>. The list reference also stays with
			// the caller.
			global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the managed implementation, which sees the status int unchanged and
			// the converted list.
			__this.OnGetAliases (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance cache of the Java method ID. IntPtr.Zero means it has not been looked up
		/// yet.
		/// </summary>
		IntPtr id_onGetAliases_ILjava_util_List_;
		public unsafe void OnGetAliases (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1)
		{
			// The lookup runs against class_ref, which the constructor set. The signature
			// "(ILjava/util/List;)V" reads as an int, a java.util.List, and a void return. It must
			// match the Java declaration exactly, or no ID is found.
			if (id_onGetAliases_ILjava_util_List_ == IntPtr.Zero)
				id_onGetAliases_ILjava_util_List_ = JNIEnv.GetMethodID (class_ref, "onGetAliases", "(ILjava/util/List;)V");
			// Makes a Java list from p1 and returns a local reference to it. The reference is
			// deleted after the call.
			IntPtr native_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle (p1);
			// Two stack slots, one per Java parameter in declaration order. Stack memory goes away
			// on return, so nothing needs freeing.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			// Invokes the Java method on Handle, the wrapped Java object, with the packed
			// arguments.
			JNIEnv.CallVoidMethod  (Handle, id_onGetAliases_ILjava_util_List_, __args);
			// Frees the local list reference now. Without this, repeated calls on a thread that
			// stays attached to the VM would fill the JNI local reference table.
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed onGetNotificationStatus calls. It is built on first
		/// request, the same way as the onGetAliases one.
		/// </summary>
		static Delegate? cb_onGetNotificationStatus_II;
#pragma warning disable 0169
		/// <summary>
		/// Connector named by the interface's Register attribute. The delegate's signature carries
		/// two plain ints after the env and this pointers, so no reference conversion is needed.
		/// </summary>
		static Delegate GetOnGetNotificationStatus_IIHandler ()
		{
			if (cb_onGetNotificationStatus_II == null)
				cb_onGetNotificationStatus_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_OnGetNotificationStatus_II);
			return cb_onGetNotificationStatus_II;
		}

		/// <summary>
		/// Both ints pass straight through. Only the this handle needs resolving to its managed
		/// peer.
		/// </summary>
		static void n_OnGetNotificationStatus_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			global::Lanbetec.MCS.Callback.IPushCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IPushCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnGetNotificationStatus (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method ID cache for onGetNotificationStatus.
		/// </summary>
		IntPtr id_onGetNotificationStatus_II;
		/// <summary>
		/// Both arguments are primitives, so this method creates no local references and has
		/// nothing to delete after the call.
		/// </summary>
		public unsafe void OnGetNotificationStatus (int p0, int p1)
		{
			if (id_onGetNotificationStatus_II == IntPtr.Zero)
				id_onGetNotificationStatus_II = JNIEnv.GetMethodID (class_ref, "onGetNotificationStatus", "(II)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_onGetNotificationStatus_II, __args);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed onGetPushStatus calls. It has the same two-int shape
		/// as onGetNotificationStatus.
		/// </summary>
		static Delegate? cb_onGetPushStatus_II;
#pragma warning disable 0169
		static Delegate GetOnGetPushStatus_IIHandler ()
		{
			if (cb_onGetPushStatus_II == null)
				cb_onGetPushStatus_II = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int>) n_OnGetPushStatus_II);
			return cb_onGetPushStatus_II;
		}

		/// <summary>
		/// Resolves the managed target without taking ownership of the handle, then forwards both
		/// ints.
		/// </summary>
		static void n_OnGetPushStatus_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			global::Lanbetec.MCS.Callback.IPushCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IPushCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnGetPushStatus (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for onGetPushStatus, looked up once per wrapper instance.
		/// </summary>
		IntPtr id_onGetPushStatus_II;
		public unsafe void OnGetPushStatus (int p0, int p1)
		{
			if (id_onGetPushStatus_II == IntPtr.Zero)
				id_onGetPushStatus_II = JNIEnv.GetMethodID (class_ref, "onGetPushStatus", "(II)V");
			// The two int arguments fill slots 0 and 1 in the Java parameter order.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_onGetPushStatus_II, __args);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed onGetTags calls. It has the same int-plus-list shape
		/// as onGetAliases.
		/// </summary>
		static Delegate? cb_onGetTags_ILjava_util_List_;
#pragma warning disable 0169
		static Delegate GetOnGetTags_ILjava_util_List_Handler ()
		{
			if (cb_onGetTags_ILjava_util_List_ == null)
				cb_onGetTags_ILjava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnGetTags_ILjava_util_List_);
			return cb_onGetTags_ILjava_util_List_;
		}

		/// <summary>
		/// Converts the borrowed Java list handle to IList&lt;SubscribeResult&gt; before calling
		/// the managed OnGetTags.
		/// </summary>
		static void n_OnGetTags_ILjava_util_List_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Lanbetec.MCS.Callback.IPushCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IPushCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnGetTags (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onGetTags_ILjava_util_List_;
		/// <summary>
		/// Same steps as OnGetAliases: look up the ID once, wrap p1 as a local Java list, call,
		/// then free the list reference.
		/// </summary>
		public unsafe void OnGetTags (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1)
		{
			if (id_onGetTags_ILjava_util_List_ == IntPtr.Zero)
				id_onGetTags_ILjava_util_List_ = JNIEnv.GetMethodID (class_ref, "onGetTags", "(ILjava/util/List;)V");
			IntPtr native_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (Handle, id_onGetTags_ILjava_util_List_, __args);
			// Releasing the reference here keeps each call's local references balanced.
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed onGetUserAccounts calls.
		/// </summary>
		static Delegate? cb_onGetUserAccounts_ILjava_util_List_;
#pragma warning disable 0169
		static Delegate GetOnGetUserAccounts_ILjava_util_List_Handler ()
		{
			if (cb_onGetUserAccounts_ILjava_util_List_ == null)
				cb_onGetUserAccounts_ILjava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnGetUserAccounts_ILjava_util_List_);
			return cb_onGetUserAccounts_ILjava_util_List_;
		}

		/// <summary>
		/// Forwards onGetUserAccounts from Java. The handle and the list both remain owned by the
		/// Java caller.
		/// </summary>
		static void n_OnGetUserAccounts_ILjava_util_List_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Lanbetec.MCS.Callback.IPushCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IPushCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnGetUserAccounts (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onGetUserAccounts_ILjava_util_List_;
		/// <summary>
		/// Calls onGetUserAccounts on the wrapped Java object, converting p1 to a local Java list
		/// that is deleted afterwards.
		/// </summary>
		public unsafe void OnGetUserAccounts (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1)
		{
			if (id_onGetUserAccounts_ILjava_util_List_ == IntPtr.Zero)
				id_onGetUserAccounts_ILjava_util_List_ = JNIEnv.GetMethodID (class_ref, "onGetUserAccounts", "(ILjava/util/List;)V");
			IntPtr native_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (Handle, id_onGetUserAccounts_ILjava_util_List_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed onRegister calls, whose second argument is a
		/// java.lang.String.
		/// </summary>
		static Delegate? cb_onRegister_ILjava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnRegister_ILjava_lang_String_Handler ()
		{
			if (cb_onRegister_ILjava_lang_String_ == null)
				cb_onRegister_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnRegister_ILjava_lang_String_);
			return cb_onRegister_ILjava_lang_String_;
		}

		/// <summary>
		/// Unlike the list callbacks, the second handle here is a Java string.
		/// </summary>
		static void n_OnRegister_ILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Lanbetec.MCS.Callback.IPushCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IPushCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// GetString copies the Java string into a managed string. DoNotTransfer leaves the
			// Java reference to the caller.
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnRegister (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onRegister_ILjava_lang_String_;
		/// <summary>
		/// Mirror of the list-taking methods, except that the second argument travels as a Java
		/// string.
		/// </summary>
		public unsafe void OnRegister (int p0, string? p1)
		{
			if (id_onRegister_ILjava_lang_String_ == IntPtr.Zero)
				id_onRegister_ILjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onRegister", "(ILjava/lang/String;)V");
			// NewString makes a local Java string from p1. It is released after the call.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (Handle, id_onRegister_ILjava_lang_String_, __args);
			// Deletes the temporary Java string's local reference once the Java method has
			// returned.
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed onSetAliases calls.
		/// </summary>
		static Delegate? cb_onSetAliases_ILjava_util_List_;
#pragma warning disable 0169
		static Delegate GetOnSetAliases_ILjava_util_List_Handler ()
		{
			if (cb_onSetAliases_ILjava_util_List_ == null)
				cb_onSetAliases_ILjava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnSetAliases_ILjava_util_List_);
			return cb_onSetAliases_ILjava_util_List_;
		}

		/// <summary>
		/// Forwards onSetAliases from Java, presenting the borrowed list as
		/// IList&lt;SubscribeResult&gt;.
		/// </summary>
		static void n_OnSetAliases_ILjava_util_List_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Lanbetec.MCS.Callback.IPushCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IPushCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnSetAliases (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onSetAliases_ILjava_util_List_;
		/// <summary>
		/// Calls onSetAliases on the wrapped object. The local list reference is made before the
		/// call and deleted after it.
		/// </summary>
		public unsafe void OnSetAliases (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1)
		{
			if (id_onSetAliases_ILjava_util_List_ == IntPtr.Zero)
				id_onSetAliases_ILjava_util_List_ = JNIEnv.GetMethodID (class_ref, "onSetAliases", "(ILjava/util/List;)V");
			IntPtr native_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (Handle, id_onSetAliases_ILjava_util_List_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed onSetPushTime calls. It has the same int-plus-string
		/// shape as onRegister.
		/// </summary>
		static Delegate? cb_onSetPushTime_ILjava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnSetPushTime_ILjava_lang_String_Handler ()
		{
			if (cb_onSetPushTime_ILjava_lang_String_ == null)
				cb_onSetPushTime_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnSetPushTime_ILjava_lang_String_);
			return cb_onSetPushTime_ILjava_lang_String_;
		}

		/// <summary>
		/// Copies the Java string argument into a managed string, then forwards to OnSetPushTime.
		/// </summary>
		static void n_OnSetPushTime_ILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Lanbetec.MCS.Callback.IPushCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IPushCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnSetPushTime (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onSetPushTime_ILjava_lang_String_;
		/// <summary>
		/// Passes p1 as a temporary local Java string, which is released once the call returns.
		/// </summary>
		public unsafe void OnSetPushTime (int p0, string? p1)
		{
			if (id_onSetPushTime_ILjava_lang_String_ == IntPtr.Zero)
				id_onSetPushTime_ILjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onSetPushTime", "(ILjava/lang/String;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (Handle, id_onSetPushTime_ILjava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed onSetTags calls.
		/// </summary>
		static Delegate? cb_onSetTags_ILjava_util_List_;
#pragma warning disable 0169
		static Delegate GetOnSetTags_ILjava_util_List_Handler ()
		{
			if (cb_onSetTags_ILjava_util_List_ == null)
				cb_onSetTags_ILjava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnSetTags_ILjava_util_List_);
			return cb_onSetTags_ILjava_util_List_;
		}

		/// <summary>
		/// Forwards onSetTags from Java, without taking ownership of either handle.
		/// </summary>
		static void n_OnSetTags_ILjava_util_List_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Lanbetec.MCS.Callback.IPushCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IPushCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnSetTags (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onSetTags_ILjava_util_List_;
		/// <summary>
		/// Calls onSetTags on the wrapped object, with p1 converted to a local Java list for the
		/// duration of the call.
		/// </summary>
		public unsafe void OnSetTags (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1)
		{
			if (id_onSetTags_ILjava_util_List_ == IntPtr.Zero)
				id_onSetTags_ILjava_util_List_ = JNIEnv.GetMethodID (class_ref, "onSetTags", "(ILjava/util/List;)V");
			IntPtr native_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (Handle, id_onSetTags_ILjava_util_List_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed onSetUserAccounts calls.
		/// </summary>
		static Delegate? cb_onSetUserAccounts_ILjava_util_List_;
#pragma warning disable 0169
		static Delegate GetOnSetUserAccounts_ILjava_util_List_Handler ()
		{
			if (cb_onSetUserAccounts_ILjava_util_List_ == null)
				cb_onSetUserAccounts_ILjava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnSetUserAccounts_ILjava_util_List_);
			return cb_onSetUserAccounts_ILjava_util_List_;
		}

		/// <summary>
		/// Forwards onSetUserAccounts from Java to the managed implementation.
		/// </summary>
		static void n_OnSetUserAccounts_ILjava_util_List_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Lanbetec.MCS.Callback.IPushCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IPushCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnSetUserAccounts (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onSetUserAccounts_ILjava_util_List_;
		/// <summary>
		/// Calls onSetUserAccounts on the wrapped Java object. It creates and deletes one local
		/// list reference per call.
		/// </summary>
		public unsafe void OnSetUserAccounts (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1)
		{
			if (id_onSetUserAccounts_ILjava_util_List_ == IntPtr.Zero)
				id_onSetUserAccounts_ILjava_util_List_ = JNIEnv.GetMethodID (class_ref, "onSetUserAccounts", "(ILjava/util/List;)V");
			IntPtr native_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (Handle, id_onSetUserAccounts_ILjava_util_List_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed onUnRegister calls. Its native signature carries
		/// only the env pointer, the this handle and one int.
		/// </summary>
		static Delegate? cb_onUnRegister_I;
#pragma warning disable 0169
		static Delegate GetOnUnRegister_IHandler ()
		{
			if (cb_onUnRegister_I == null)
				cb_onUnRegister_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_OnUnRegister_I);
			return cb_onUnRegister_I;
		}

		/// <summary>
		/// The only argument is an int, so only the this handle needs resolving.
		/// </summary>
		static void n_OnUnRegister_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Lanbetec.MCS.Callback.IPushCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IPushCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnUnRegister (p0);
		}
#pragma warning restore 0169

		IntPtr id_onUnRegister_I;
		/// <summary>
		/// The single-int callback needs no reference cleanup.
		/// </summary>
		public unsafe void OnUnRegister (int p0)
		{
			if (id_onUnRegister_I == IntPtr.Zero)
				id_onUnRegister_I = JNIEnv.GetMethodID (class_ref, "onUnRegister", "(I)V");
			// One slot only, because onUnRegister has a single parameter.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_onUnRegister_I, __args);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed onUnsetAliases calls.
		/// </summary>
		static Delegate? cb_onUnsetAliases_ILjava_util_List_;
#pragma warning disable 0169
		static Delegate GetOnUnsetAliases_ILjava_util_List_Handler ()
		{
			if (cb_onUnsetAliases_ILjava_util_List_ == null)
				cb_onUnsetAliases_ILjava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnUnsetAliases_ILjava_util_List_);
			return cb_onUnsetAliases_ILjava_util_List_;
		}

		/// <summary>
		/// Forwards onUnsetAliases from Java, with the list borrowed from the caller.
		/// </summary>
		static void n_OnUnsetAliases_ILjava_util_List_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Lanbetec.MCS.Callback.IPushCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IPushCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnUnsetAliases (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onUnsetAliases_ILjava_util_List_;
		/// <summary>
		/// Calls onUnsetAliases on the wrapped object, wrapping p1 as a local Java list that is
		/// freed afterwards.
		/// </summary>
		public unsafe void OnUnsetAliases (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1)
		{
			if (id_onUnsetAliases_ILjava_util_List_ == IntPtr.Zero)
				id_onUnsetAliases_ILjava_util_List_ = JNIEnv.GetMethodID (class_ref, "onUnsetAliases", "(ILjava/util/List;)V");
			IntPtr native_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (Handle, id_onUnsetAliases_ILjava_util_List_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed onUnsetTags calls.
		/// </summary>
		static Delegate? cb_onUnsetTags_ILjava_util_List_;
#pragma warning disable 0169
		static Delegate GetOnUnsetTags_ILjava_util_List_Handler ()
		{
			if (cb_onUnsetTags_ILjava_util_List_ == null)
				cb_onUnsetTags_ILjava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnUnsetTags_ILjava_util_List_);
			return cb_onUnsetTags_ILjava_util_List_;
		}

		/// <summary>
		/// Forwards onUnsetTags from Java to the managed implementation.
		/// </summary>
		static void n_OnUnsetTags_ILjava_util_List_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Lanbetec.MCS.Callback.IPushCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IPushCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnUnsetTags (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onUnsetTags_ILjava_util_List_;
		/// <summary>
		/// Calls onUnsetTags on the wrapped object using the same list marshalling as the other
		/// list callbacks.
		/// </summary>
		public unsafe void OnUnsetTags (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1)
		{
			if (id_onUnsetTags_ILjava_util_List_ == IntPtr.Zero)
				id_onUnsetTags_ILjava_util_List_ = JNIEnv.GetMethodID (class_ref, "onUnsetTags", "(ILjava/util/List;)V");
			IntPtr native_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (Handle, id_onUnsetTags_ILjava_util_List_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed onUnsetUserAccounts calls.
		/// </summary>
		static Delegate? cb_onUnsetUserAccounts_ILjava_util_List_;
#pragma warning disable 0169
		static Delegate GetOnUnsetUserAccounts_ILjava_util_List_Handler ()
		{
			if (cb_onUnsetUserAccounts_ILjava_util_List_ == null)
				cb_onUnsetUserAccounts_ILjava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnUnsetUserAccounts_ILjava_util_List_);
			return cb_onUnsetUserAccounts_ILjava_util_List_;
		}

		/// <summary>
		/// Forwards onUnsetUserAccounts from Java, with the converted list.
		/// </summary>
		static void n_OnUnsetUserAccounts_ILjava_util_List_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
		{
			global::Lanbetec.MCS.Callback.IPushCallback __this = global::Java.Lang.Object.GetObject<global::Lanbetec.MCS.Callback.IPushCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnUnsetUserAccounts (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_onUnsetUserAccounts_ILjava_util_List_;
		/// <summary>
		/// Calls onUnsetUserAccounts on the wrapped object and deletes the temporary list reference
		/// afterwards.
		/// </summary>
		public unsafe void OnUnsetUserAccounts (int p0, global::System.Collections.Generic.IList<global::Lanbetec.MCS.Mode.SubscribeResult>? p1)
		{
			if (id_onUnsetUserAccounts_ILjava_util_List_ == IntPtr.Zero)
				id_onUnsetUserAccounts_ILjava_util_List_ = JNIEnv.GetMethodID (class_ref, "onUnsetUserAccounts", "(ILjava/util/List;)V");
			IntPtr native_p1 = global::Android.Runtime.JavaList<global::Lanbetec.MCS.Mode.SubscribeResult>.ToLocalJniHandle (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod  (Handle, id_onUnsetUserAccounts_ILjava_util_List_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		/// <summary>
		/// Class handle for the Java interface itself, resolved through _members. Validate uses it
		/// because it runs before any instance's class_ref exists.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Ties the Java interface name to this managed type. It is shared by all instances and
		/// backs java_class_ref, JniPeerMembers and ThresholdType.
		/// </summary>
		internal static readonly Java.Interop.JniPeerMembers _members = new Java.Interop.JniPeerMembers ("com/coloros/mcssdk/callback/PushCallback", typeof (IPushCallbackInvoker));

		public override Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Gives the base Java.Lang.Object this instance's own class reference rather than the
		/// interface class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Reports the managed peer type recorded in _members.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Releases the global class reference before the base class disposes the object handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// The zero check keeps a second Dispose from deleting the same global reference twice.
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			// Zeroing the field marks the reference as gone. Method IDs cached earlier were looked
			// up against it.
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Global reference to the runtime class of the wrapped object, which may be a concrete
		/// class implementing the interface. Method IDs are looked up against it. It must be global
		/// because a local reference would become invalid once the constructor's JNI frame ends.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Hides the base static GetObject so callers get an IPushCallback for a JNI handle.
		/// transfer decides whether the result takes ownership of the handle.
		/// </summary>
		public static new IPushCallback? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IPushCallback> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor argument, so a handle is checked before any wrapper
		/// state is set up.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			// IsInstanceOf tests the object against the interface class. A handle to an unrelated
			// object fails here, and the exception message names the object's actual Java class
			// and the expected interface.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.coloros.mcssdk.callback.PushCallback"));
			return handle;
		}

		/// <summary>
		/// Order matters: Validate first, then the base constructor stores the handle, and only
		/// then can Handle be used to find the object's class.
		/// </summary>
		public IPushCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that lives only for the current JNI frame.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			// Promotes the class reference to a global one, so later method-ID lookups stay valid
			// for the wrapper's lifetime.
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			// The local reference is no longer needed once the global copy exists, so it is freed
			// at once.
			JNIEnv.DeleteLocalRef (local_ref);
		}
	}
}

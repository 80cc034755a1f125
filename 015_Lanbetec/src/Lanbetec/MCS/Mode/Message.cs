/*
 * Presents the abstract Java Message class to C# and carries calls in both directions. Managed
 * calls such as GetTaskID go to Java through _members, using a "name.signature" string. Calls from
 * Java into managed overrides arrive through the static n_ methods. Each n_ method is wrapped once
 * in a cached delegate by the Get...Handler method named in its Register attribute. The file also
 * holds the key names and numeric codes used by the Java class. MessageInvoker is the concrete
 * type used for Java Message objects that have no managed subclass, and it forwards the abstract
 * Type getter to Java.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Lanbetec.MCS.Mode
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='Message']"
	[global::Android.Runtime.RegisterAttribute("com/coloros/mcssdk/mode/Message", DoNotGenerateAcw=true)]
	public abstract class Message : global::Java.Lang.Object
	{

		/// <summary>
		/// JNI handle of the Java class, taken from the shared _members table.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer decides whether this wrapper owns it.
		/// </summary>
		protected Message (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		/// <summary>
		/// Every Invoke... call in this class resolves its "name.signature" string against this
		/// table.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/coloros/mcssdk/mode/Message", typeof (Message));
		/// <summary>
		/// The string constants are key names used by the Java class. The int constants mixed among
		/// them are flag or type values.
		/// </summary>
		[Register ("APP_ID")]
		public const string AppId = "appID";
		[Register ("APP_PACKAGE")]
		public const string AppPackage = "appPackage";
		[Register ("BALANCE_TIME")]
		public const string BalanceTime = "balanceTime";
		[Register ("CONTENT")]
		public const string Content = "content";
		/// <summary>
		/// The distinct and forced flags each come as a 1/0 pair, with 1 meaning the option
		/// applies.
		/// </summary>
		[Register ("CONTENT_DISTINCT")]
		public const int ContentDistinct = 1;
		[Register ("CONTENT__NOT_DISTINCT")]
		public const int ContentNotDistinct = 0;
		[Register ("DELIVERY_FORCED")]
		public const int DeliveryForced = 1;
		[Register ("DELIVERY_NOT_FORCED")]
		public const int DeliveryNotForced = 0;
		[Register ("DESCRIPTION")]
		public const string Description = "description";
		[Register ("DISTINCT_CONTENT")]
		public const string DistinctContent = "distinctBycontent";
		[Register ("END_DATE")]
		public const string EndDate = "endDate";
		[Register ("FORCED_DELIVERY")]
		public const string ForcedDelivery = "forcedDelivery";
		[Register ("GLOBAL_ID")]
		public const string GlobalId = "globalID";
		[Register ("MESSAGE")]
		public const string MessageContent = "message";
		/// <summary>
		/// The type codes sit just above MessageBase (4096). For example, MessageNotification is
		/// 4096 + 1 = 4097 and MessageCmdData is 4096 + 9 = 4105.
		/// </summary>
		[Register ("MESSAGE_ALARM")]
		public const int MessageAlarm = 4100;
		[Register ("MESSAGE_APP")]
		public const int MessageApp = 4098;
		[Register ("MESSAGE_BASE")]
		public const int MessageBase = 4096;
		[Register ("MESSAGE_CMD_DATA")]
		public const int MessageCmdData = 4105;
		[Register ("MESSAGE_FIND_PHONE")]
		public const int MessageFindPhone = 4101;
		[Register ("MESSAGE_ID")]
		public const string MessageId = "messageID";
		[Register ("MESSAGE_LAUNCH_ALARM")]
		public const int MessageLaunchAlarm = 4102;
		[Register ("MESSAGE_NOTIFICATION")]
		public const int MessageNotification = 4097;
		[Register ("MESSAGE_P2P")]
		public const int MessageP2p = 4099;
		[Register ("MESSAGE_SPT_DATA")]
		public const int MessageSptData = 4103;
		[Register ("PRIORITY")]
		public const string Priority = "priority";
		[Register ("RULE")]
		public const string Rule = "rule";
		[Register ("SHOW_MODE")]
		public const string ShowMode = "showMode";
		[Register ("START_DATE")]
		public const string StartDate = "startDate";
		[Register ("TASK_ID")]
		public const string TaskId = "taskID";
		[Register ("TIME_RANGES")]
		public const string TimeRanges = "timeRanges";
		[Register ("TITLE")]
		public const string Title = "title";
		[Register ("TYPE")]
		public const string MessageType = "type";
		/// <summary>
		/// Stays null until Java first asks for the getType connector, then holds the same delegate
		/// for later requests.
		/// </summary>
		static Delegate cb_getType;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on Type. It builds the wrapped delegate around n_GetType
		/// on first use and returns the cached one afterwards.
		/// </summary>
		static Delegate GetGetTypeHandler ()
		{
			if (cb_getType == null)
				cb_getType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetType);
			return cb_getType;
		}

		/// <summary>
		/// Entry point when Java calls getType on an object backed by a managed subclass. GetObject
		/// finds the managed peer without taking ownership (DoNotTransfer) of native__this, and the
		/// subclass's Type is returned.
		/// </summary>
		static int n_GetType (IntPtr jnienv, IntPtr native__this)
		{
			return GetObject<Message> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).Type;
		}
#pragma warning restore 0169

		static Delegate cb_getAppPackage;
#pragma warning disable 0169
		static Delegate GetGetAppPackageHandler ()
		{
			if (cb_getAppPackage == null)
				cb_getAppPackage = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetAppPackage);
			return cb_getAppPackage;
		}

		/// <summary>
		/// The managed string result is turned into a new Java string for the Java caller.
		/// </summary>
		static IntPtr n_GetAppPackage (IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.NewString (GetObject<Message> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).GetAppPackage ());
		}
#pragma warning restore 0169

		static Delegate cb_getMessageID;
#pragma warning disable 0169
		static Delegate GetGetMessageIDHandler ()
		{
			if (cb_getMessageID == null)
				cb_getMessageID = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMessageID);
			return cb_getMessageID;
		}

		/// <summary>
		/// The int result passes back to Java unchanged, so no conversion or reference handling is
		/// needed.
		/// </summary>
		static int n_GetMessageID (IntPtr jnienv, IntPtr native__this)
		{
			return GetObject<Message> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).GetMessageID ();
		}
#pragma warning restore 0169

		static Delegate cb_getTaskID;
#pragma warning disable 0169
		static Delegate GetGetTaskIDHandler ()
		{
			if (cb_getTaskID == null)
				cb_getTaskID = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetTaskID);
			return cb_getTaskID;
		}

		/// <summary>
		/// Same pattern as n_GetAppPackage, converting the managed task ID string into a Java
		/// string.
		/// </summary>
		static IntPtr n_GetTaskID (IntPtr jnienv, IntPtr native__this)
		{
			return JNIEnv.NewString (GetObject<Message> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).GetTaskID ());
		}
#pragma warning restore 0169

		static Delegate cb_setAppPackage_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetAppPackage_Ljava_lang_String_Handler ()
		{
			if (cb_setAppPackage_Ljava_lang_String_ == null)
				cb_setAppPackage_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetAppPackage_Ljava_lang_String_);
			return cb_setAppPackage_Ljava_lang_String_;
		}

		/// <summary>
		/// The incoming Java string is read with DoNotTransfer because the reference belongs to the
		/// Java caller and must not be released here.
		/// </summary>
		static void n_SetAppPackage_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Message __this = GetObject<Message> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetAppPackage (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// The _I suffix comes from the (I)V signature and keeps this delegate separate from the
		/// string-argument setters.
		/// </summary>
		static Delegate cb_setMessageID_I;
#pragma warning disable 0169
		static Delegate GetSetMessageID_IHandler ()
		{
			if (cb_setMessageID_I == null)
				cb_setMessageID_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetMessageID_I);
			return cb_setMessageID_I;
		}

		/// <summary>
		/// The int argument arrives by value and is handed straight to the managed SetMessageID.
		/// </summary>
		static void n_SetMessageID_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			GetObject<Message> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).SetMessageID (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate for the int overload of setTaskID. The string overload below has its own
		/// delegate and connector, so Java's setTaskID(int) and setTaskID(String) reach different
		/// managed methods.
		/// </summary>
		static Delegate cb_setTaskID_I;
#pragma warning disable 0169
		static Delegate GetSetTaskID_IHandler ()
		{
			if (cb_setTaskID_I == null)
				cb_setTaskID_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_SetTaskID_I);
			return cb_setTaskID_I;
		}

		static void n_SetTaskID_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			GetObject<Message> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).SetTaskID (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate for the String overload of setTaskID, keyed by the Ljava_lang_String_ suffix
		/// from its JNI signature.
		/// </summary>
		static Delegate cb_setTaskID_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetTaskID_Ljava_lang_String_Handler ()
		{
			if (cb_setTaskID_Ljava_lang_String_ == null)
				cb_setTaskID_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetTaskID_Ljava_lang_String_);
			return cb_setTaskID_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java string without taking ownership, then calls the string overload of
		/// SetTaskID.
		/// </summary>
		static void n_SetTaskID_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Message __this = GetObject<Message> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetTaskID (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Each concrete subclass must supply this value. MessageInvoker does so by calling the
		/// Java getType method.
		/// </summary>
		public abstract int Type {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='Message']/method[@name='getType' and count(parameter)=0]"
			[Register ("getType", "()I", "GetGetTypeHandler")]
			get;
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='Message']/constructor[@name='Message' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe Message () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a Java object is already attached. Otherwise it creates one for
			// the runtime type, takes the local reference, then runs the ()V constructor.
			if (Handle != IntPtr.Zero)
				return;
			global::Java.Interop.JniObjectReference __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='Message']/method[@name='getAppPackage' and count(parameter)=0]"
		[Register ("getAppPackage", "()Ljava/lang/String;", "GetGetAppPackageHandler")]
		public virtual unsafe string GetAppPackage ()
		{
			// InvokeVirtualObjectMethod returns a local reference. GetString with TransferLocalRef
			// reads it into a managed string and releases that reference.
			return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getAppPackage.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='Message']/method[@name='getMessageID' and count(parameter)=0]"
		[Register ("getMessageID", "()I", "GetGetMessageIDHandler")]
		public virtual unsafe int GetMessageID ()
		{
			// The int result needs no conversion or reference cleanup.
			return _members.InstanceMethods.InvokeVirtualInt32Method ("getMessageID.()I", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='Message']/method[@name='getTaskID' and count(parameter)=0]"
		[Register ("getTaskID", "()Ljava/lang/String;", "GetGetTaskIDHandler")]
		public virtual unsafe string GetTaskID ()
		{
			// Same conversion as GetAppPackage: the returned local reference is read into a
			// managed string and released.
			return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getTaskID.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='Message']/method[@name='setAppPackage' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setAppPackage", "(Ljava/lang/String;)V", "GetSetAppPackage_Ljava_lang_String_Handler")]
		public virtual unsafe void SetAppPackage (string p0)
		{
			// NewString creates a JNI local reference that this method owns until the finally
			// block.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// One-slot argument buffer on the stack, valid only for the duration of this call.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("setAppPackage.(Ljava/lang/String;)V", this, __args);
			} finally {
				// Runs even if the Java call throws, so the local reference is always freed here.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='Message']/method[@name='setMessageID' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setMessageID", "(I)V", "GetSetMessageID_IHandler")]
		public virtual unsafe void SetMessageID (int p0)
		{
			// An int is passed by value, so there is no reference to free and no try/finally.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("setMessageID.(I)V", this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='Message']/method[@name='setTaskID' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setTaskID", "(I)V", "GetSetTaskID_IHandler")]
		public virtual unsafe void SetTaskID (int p0)
		{
			// Targets the (I)V form of setTaskID, which is distinct from the string form below.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("setTaskID.(I)V", this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='Message']/method[@name='setTaskID' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setTaskID", "(Ljava/lang/String;)V", "GetSetTaskID_Ljava_lang_String_Handler")]
		public virtual unsafe void SetTaskID (string p0)
		{
			// Same ownership rule as SetAppPackage: the Java string created here is deleted in the
			// finally block.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("setTaskID.(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
	}

	/// <summary>
	/// Concrete subclass of the abstract Message, so a Java Message object with no managed subclass
	/// can still be wrapped as a C# instance.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("com/coloros/mcssdk/mode/Message", DoNotGenerateAcw=true)]
	internal class MessageInvoker : Message {
	
		public MessageInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}
	
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Keyed to MessageInvoker rather than Message, so ThresholdType reports the invoker type.
		/// </summary>
		internal static readonly JniPeerMembers _members = new JniPeerMembers ("com/coloros/mcssdk/mode/Message", typeof (MessageInvoker));
		
		public override unsafe int Type {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='Message']/method[@name='getType' and count(parameter)=0]"
			[Register ("getType", "()I", "GetGetTypeHandler")]
			get {
				// Calls the Java getType on the wrapped object through the abstract-method invoke
				// path and returns its int result.
				const string __id = "getType.()I";
				return _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
			}
		}
	}
}

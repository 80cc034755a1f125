/*
 * Exposes the Java ErrorCode class to managed code as integer result codes and a no-argument
 * constructor that creates a matching Java object. The static _members table ties this type to its
 * Java class name, and class_ref, ThresholdClass and ThresholdType all read from that table.
 * Success is 0. Error (-2) and ServiceCurrentlyUnavailable (-1) are the two negative codes. Every
 * other code is a positive value from 11 to 41.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Lanbetec.MCS.Mode
{


	// Metadata.xml XPath class reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='ErrorCode']"
	[global::Android.Runtime.RegisterAttribute("com/coloros/mcssdk/mode/ErrorCode", DoNotGenerateAcw=true)]
	public class ErrorCode : global::Java.Lang.Object
	{

		/// <summary>
		/// Raw JNI handle of the Java class, resolved through _members rather than looked up again
		/// on each use.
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

		/// <summary>
		/// ThresholdClass and ThresholdType both name this class, so the base Java.Lang.Object can
		/// tell this exact type apart from a managed subclass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when an existing Java reference is wrapped; transfer decides whether this wrapper
		/// takes over that reference.
		/// </summary>
		protected ErrorCode (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		/// <summary>
		/// Method and constructor lookups such as "()V" are resolved against the Java class named
		/// here.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/coloros/mcssdk/mode/ErrorCode", typeof (ErrorCode));
		/// <summary>
		/// These are C# const values, so callers copy them in at build time; a change here reaches
		/// a caller only when that caller is rebuilt.
		/// </summary>
		[Register ("APP_CALL_LIMITED")]
		public const int AppCallLimited = 13;
		[Register ("ERROR")]
		public const int Error = -2;
		[Register ("HTTP_ACTION_NOT_ALLOWED")]
		public const int HttpActionNotAllowed = 12;
		[Register ("INSUFFICIENT_ISV_PERMISSIONS")]
		public const int InsufficientIsvPermissions = 11;
		[Register ("INVALID_APP_KEY")]
		public const int InvalidAppKey = 14;
		[Register ("INVALID_ARGUMENTS")]
		public const int InvalidArguments = 41;
		[Register ("INVALID_ENCODING")]
		public const int InvalidEncoding = 25;
		[Register ("INVALID_METHOD")]
		public const int InvalidMethod = 20;
		[Register ("INVALID_SIGNATURE_SIGN")]
		public const int InvalidSignatureSign = 16;
		[Register ("INVALID_TIMESTAMP")]
		public const int InvalidTimestamp = 19;
		[Register ("INVALID_VERSION")]
		public const int InvalidVersion = 23;
		[Register ("IP_BLACK_LIST")]
		public const int IpBlackList = 26;
		[Register ("MISSING_APP_KEY")]
		public const int MissingAppKey = 15;
		[Register ("MISSING_METHOD")]
		public const int MissingMethod = 21;
		[Register ("MISSING_REQUIRED_ARGUMENTS")]
		public const int MissingRequiredArguments = 40;
		[Register ("MISSING_SIGNATURE")]
		public const int MissingSignature = 17;
		[Register ("MISSING_TIMESTAMP")]
		public const int MissingTimestamp = 18;
		[Register ("MISSING_VERSION")]
		public const int MissingVersion = 22;
		[Register ("SERVICE_CURRENTLY_UNAVAILABLE")]
		public const int ServiceCurrentlyUnavailable = -1;
		[Register ("SUCCESS")]
		public const int Success = 0;
		[Register ("UNSUPPORTED_VERSION")]
		public const int UnsupportedVersion = 24;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='ErrorCode']/constructor[@name='ErrorCode' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe ErrorCode () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java object is already attached, for example through a
			// derived constructor, so a second one must not be created.
			if (Handle != IntPtr.Zero)
				return;
			// GetType() is passed so that a managed subclass gets a Java object created for its
			// own runtime type.
			global::Java.Interop.JniObjectReference __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The wrapper takes ownership of the local reference before FinishCreateInstance runs
			// the ()V constructor against it.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}
	}
}

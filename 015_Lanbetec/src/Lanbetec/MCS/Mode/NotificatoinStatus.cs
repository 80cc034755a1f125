/*
 * Wraps the Java NotificatoinStatus class, which carries two notification state codes and a
 * no-argument constructor. StatusOpen is 0 and StatusClose is 1. The class reference and threshold
 * properties all read from the shared _members table. The constructor creates a Java object only
 * when no handle is attached yet.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Lanbetec.MCS.Mode
{


	// Metadata.xml XPath class reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='NotificatoinStatus']"
	[global::Android.Runtime.RegisterAttribute("com/coloros/mcssdk/mode/NotificatoinStatus", DoNotGenerateAcw=true)]
	public class NotificatoinStatus : global::Java.Lang.Object
	{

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

		protected NotificatoinStatus (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		/// <summary>
		/// Member lookups such as the "()V" constructor resolve against the Java class named here.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/coloros/mcssdk/mode/NotificatoinStatus", typeof (NotificatoinStatus));
		/// <summary>
		/// C# const values are copied into callers at build time, so a change reaches callers only
		/// when they are rebuilt.
		/// </summary>
		[Register ("STATUS_CLOSE")]
		public const int StatusClose = 1;
		[Register ("STATUS_OPEN")]
		public const int StatusOpen = 0;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='NotificatoinStatus']/constructor[@name='NotificatoinStatus' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe NotificatoinStatus () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// An attached handle means a Java object already exists, so a second one is not
			// created.
			if (Handle != IntPtr.Zero)
				return;
			// The runtime type is passed, and the returned local reference is owned by this
			// wrapper before the ()V constructor runs.
			global::Java.Interop.JniObjectReference __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}
	}
}

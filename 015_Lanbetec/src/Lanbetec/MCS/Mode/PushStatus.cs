/*
 * Wraps the Java PushStatus class, which carries three push state codes and a no-argument
 * constructor. PushStatusStart is 0, PushStatusPause is 1 and PushStatusStop is 2. The class
 * reference and threshold properties all read from the shared _members table. The constructor
 * creates a Java object only when no handle is attached yet.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Lanbetec.MCS.Mode
{


	// Metadata.xml XPath class reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='PushStatus']"
	[global::Android.Runtime.RegisterAttribute("com/coloros/mcssdk/mode/PushStatus", DoNotGenerateAcw=true)]
	public class PushStatus : global::Java.Lang.Object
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

		protected PushStatus (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		/// <summary>
		/// Member lookups such as the "()V" constructor resolve against the Java class named here.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/coloros/mcssdk/mode/PushStatus", typeof (PushStatus));
		/// <summary>
		/// These const values are copied into calling code at build time, so changing one requires
		/// rebuilding its callers.
		/// </summary>
		[Register ("PUSH_STATUS_PAUSE")]
		public const int PushStatusPause = 1;
		[Register ("PUSH_STATUS_START")]
		public const int PushStatusStart = 0;
		[Register ("PUSH_STATUS_STOP")]
		public const int PushStatusStop = 2;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.coloros.mcssdk.mode']/class[@name='PushStatus']/constructor[@name='PushStatus' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe PushStatus () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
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

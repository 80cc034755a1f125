/*
 * Receives Galvorio HMS push callbacks. The only added behavior is storing a new, non-empty token
 * in the default shared preferences together with the provider value, which marks this token's
 * source for the app. The other overrides only delegate to the base class.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Preferences;
using Galvorio.HMS.Push;
using Java.Lang;
using Bellanex.Client.AndroidClient.Utilities;
using System;
using Exception = Java.Lang.Exception;

namespace Bellanex.Client.AndroidClient.Notifications
{
	/// <summary>
	/// Galvorio HMS message service. Only new tokens are handled; the other overrides defer to the
	/// base class.
	/// </summary>
	[Service(Name = "com.bellanex.android.GalvorioMessageService", Exported = false)]
	[IntentFilter(new[] { "com.galvorio.push.action.MESSAGING_EVENT" })]
	public class EMUIPushReceiver : HMSMessageService
	{
		public override void OnDeletedMessages()
		{
			base.OnDeletedMessages();
		}

		public override void OnMessageReceived(RemoteMessage message)
		{
			base.OnMessageReceived(message);
		}

		public override void OnMessageSent(string message)
		{
			base.OnMessageSent(message);
		}

		public override void OnNewToken(string token)
		{
			base.OnNewToken(token);
			// A null or empty token returns before any preference is written, so a previously
			// stored provider and token stay as they were.
			if (string.IsNullOrEmpty(token)) return;
			// Provider 1 marks Galvorio.
			PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).Edit().PutInt("PushProvider", (int)PushProvider.GalvoRio).Commit();
			PreferenceManager.GetDefaultSharedPreferences(ApplicationContext).Edit().PutString("PushToken", token).Commit();
		}

		public override void OnSendError(string message, Exception exception)
		{
			base.OnSendError(message, exception);
		}
	}
}

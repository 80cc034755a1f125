/*
 * Handles JPush registration and custom messages on devices that OSHelpers does not report as EMUI
 * or MIUI. Registration stores the provider and token in shared preferences. A custom message has
 * its msg_info extra decompressed and parsed into MessageInfo, is dropped if addressed to another
 * user, and is then posted through NotificationHelpers, with tap navigation only for types 0 and
 * 1. The notify callbacks defer to the base class.
 */
using Android.App;
using Android.Content;
using Android.Support.V7.Preferences;
using JiGuang.JPush.API;
using JiGuang.JPush.Service;
using Newtonsoft.Json;
using NLog;
using Bellanex.Client.AndroidClient.Models;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Common;
using System;
using System.Collections.Generic;

namespace Bellanex.Client.AndroidClient.Notifications
{
	[BroadcastReceiver(
		Name = "com.bellanex.android.JiGuangReceiver",
		Enabled = true, Exported = false)]
	[IntentFilter(new[] { "cn.jpush.android.intent.RECEIVE_MESSAGE" },
	              Categories = new[] { "com.bellanex.android" })]
	public class JPushReceiver : JPushMessageReceiver
	{
		// JPush receiver. It is the fallback provider on devices that are not Galvorio or Xiaomi.
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public override void OnRegister(Context context, string token)
		{
			// On EMUI or MIUI devices, the token is not stored, so the preference pair keeps
			// whatever those devices' own receivers wrote.
			if (OSHelpers.IsRunningEMUI() || OSHelpers.IsRunningMIUI()) return;
			PreferenceManager.GetDefaultSharedPreferences(context).Edit().PutInt("PushProvider", (int)PushProvider.JiGuang).Commit();
			PreferenceManager.GetDefaultSharedPreferences(context).Edit().PutString("PushToken", token).Commit();
		}

		public override void OnMessage(Context context, CustomMessage message)
		{
			if (OSHelpers.IsRunningEMUI() || OSHelpers.IsRunningMIUI()) return;
			var title = message.Title;
			var body = message.Message;

			MessageInfo messageInfo = null;
			try
			{
				// Extra is a JSON object of strings. Its "msg_info" value is decompressed and
				// parsed as MessageInfo, and a missing key or bad JSON is caught below, leaving
				// messageInfo null.
				messageInfo = JsonConvert.DeserializeObject<MessageInfo>(JsonConvert.DeserializeObject<Dictionary<string, string>>(message.Extra)["msg_info"].Decompress());
			}
			catch (Exception e)
			{
				Logger?.Error(e);
			}
			if (messageInfo == null)
			{
				Logger?.Warn("Posting notification anyway because extras were not received.");
				// Without parsed info, the notification is still shown, but it has no tap target.
				NotificationHelpers.PostNotification(context, title, body);
				return;
			}

			// The message is kept if either ID matches the current user. For example, ReceiverID 3
			// with TargetUserID 7 passes when Uid is 7.
			if (messageInfo.ReceiverID != Main.Client.Uid && messageInfo.TargetUserID != Main.Client.Uid)
			{
				Logger?.Info("Received push for another user. This shouldn't happen." + Environment.NewLine +
					   $"Receiver ID: {messageInfo.ReceiverID}" + Environment.NewLine +
					   $"Target User: {messageInfo.TargetUserID}" + Environment.NewLine +
					   $"Current User: {Main.Client.Uid}");
				return;
			}

			// Types 0 and 1 pass the info so PostNotification can open the chat or the dashboard
			// on tap; other types post plain text.
			if (messageInfo.Type == 0 || messageInfo.Type == 1)
			{
				NotificationHelpers.PostNotification(context, title, body, messageInfo);
				return;
			}
			NotificationHelpers.PostNotification(context, title, body);
		}

		public override void OnNotifyMessageArrived(Context context, NotificationMessage message)
		{
			base.OnNotifyMessageArrived(context, message);
		}

		public override void OnNotifyMessageDismiss(Context context, NotificationMessage message)
		{
			base.OnNotifyMessageDismiss(context, message);
		}

		public override void OnNotifyMessageOpened(Context context, NotificationMessage message)
		{
			base.OnNotifyMessageOpened(context, message);
		}
	}
}

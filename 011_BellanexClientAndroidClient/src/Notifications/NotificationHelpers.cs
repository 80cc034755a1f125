using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Bellanex.Client.AndroidClient.Models;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Interfaces;
using System;
using System.Globalization;

namespace Bellanex.Client.AndroidClient.Notifications
{
	/// <summary>
	/// Builds notification channels and posts notifications.
	/// </summary>
	public static class NotificationHelpers
	{
		/// <summary>
		/// Request code of notification broadcasts. No longer in use: each notification's
		/// pending intent takes the notification's ID.
		/// </summary>
		public const int NotificationCallback = 10240;

		/// <summary>
		/// Channel ID of <c>Messages.P2P</c>. No longer in use.
		/// </summary>
		[Obsolete]
		public const string ChannelP2P = "Messages.P2P";
		
		/// <summary>
		/// Channel ID of <c>Messages.Group</c>. No longer in use.
		/// </summary>
		[Obsolete]
		public const string ChannelGroup = "Messages.Group";
		
		/// <summary>
		/// Channel ID of <c>Announcements</c>. No longer in use.
		/// </summary>
		[Obsolete]
		public const string ChannelAnnouncements = "Announcements";
		
		/// <summary>
		/// Channel ID of <c>System</c>. No longer in use.
		/// </summary>
		[Obsolete]
		public const string ChannelSystem = "System";

		/// <summary>
		/// General channel ID of notifications posted by the app.
		/// </summary>
		public const string ChannelGeneral = "Push";

		/// <summary>
		/// Icon type value of no icon. No longer in use.
		/// </summary>
		[Obsolete]
		public const string IconNone = "-1";
		/// <summary>
		/// Icon type value of the default icon. No longer in use.
		/// </summary>
		[Obsolete]
		public const string IconDefault = "0";
		/// <summary>
		/// The original colored icon of Bellanex. No longer in use.
		/// </summary>
		[Obsolete]
		public const string IconColored = "1";
		/// <summary>
		/// The new black and white icon of Bellanex. No longer in use.
		/// </summary>
		[Obsolete]
		public const string IconMaterial = "2";

		/// <summary>
		/// Creates default notification channels.
		/// They are created on app upgrade as well.
		/// </summary>
		/// <param name="context">Current application context.</param>
		public static void CreateChannels(Context context)
		{
			// Channels only exist on Android 8.0 (API 26) and later. Earlier versions skip this
			// entirely.
			if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.O) return;
			var manager = (NotificationManager)context.GetSystemService(Context.NotificationService);
			var channels = manager.NotificationChannels;
			// support retiring legacy channel system
			if (channels.Count != 1)
			{
				foreach (var channel in channels)
				{
					// Only the four legacy IDs are deleted. Any other channel is kept.
					if (channel.Id != ChannelP2P &&
					    channel.Id != ChannelAnnouncements &&
					    channel.Id != ChannelGroup &&
					    channel.Id != ChannelSystem) continue;
					manager.DeleteNotificationChannel(channel.Id);
				}
			}
			// CreateNotificationChannel with an existing ID does not reset user-changed settings,
			// so this is safe to call on every start.
			CreateGeneralChannel(context, manager);
		}

		/// <summary>
		/// Creates the general notification channel.
		/// </summary>
		/// <param name="context">The application context.</param>
		/// <param name="manager">The notification manager.</param>
		private static void CreateGeneralChannel(Context context, NotificationManager manager)
		{
			var generalChannel = new NotificationChannel(
					ChannelGeneral,
					context.GetString(Resource.String.channel_group),
					NotificationImportance.Default
				)
				{
					Description = context.GetString(Resource.String.channel_group_description),
					LockscreenVisibility = NotificationVisibility.Private,
					LightColor = (int)UIHelpers
						.ColorFromResource(context, Resource.Color.primary_chartreuse)
				};
			generalChannel.EnableLights(true);
			generalChannel.SetShowBadge(true);
			// A single element is a 500 ms delay before vibration starts.
			generalChannel.SetVibrationPattern(new long[] { 500 });
			manager.CreateNotificationChannel(generalChannel);
		}

		/// <summary>
		/// Builds the ID from day of year, hour, minute and second with no zero padding. For
		/// example, day 45 at 09:05:07 gives "45957", or 45957. The largest value, 365235959, fits
		/// in an int. Posts within the same second share an ID, so the later one replaces the
		/// earlier.
		/// </summary>
		private static int GenerateNotificationId()
		{
			var now = DateTime.Now;
			return int.Parse($"{now.DayOfYear}{now.Hour}{now.Minute}{now.Second}", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Publishes a notification to the system.
		/// </summary>
		/// <param name="context">The application context.</param>
		/// <param name="title">The title of the notification.</param>
		/// <param name="body">The content of the notification.</param>
		/// <param name="info">The additional information of the notification.</param>
		public static void PostNotification(Context context, string title, string body, MessageInfo info = null)
		{
			var builder = new NotificationCompat
				.Builder(context, ChannelGeneral)
				.SetContentTitle(title)
				.SetContentText(body)
				.SetTicker(context.GetString(Resource.String.ticker_text))
				.SetPriority(NotificationCompat.PriorityDefault)
				.SetVisibility(NotificationCompat.VisibilityPrivate)
				.SetDefaults(-1)
				.SetSmallIcon(Resource.Drawable.ic_notifications_white_24dp)
				.SetColor((int)new Color(255 / 0xFF * 0, 255 / 0xFF * 150, 255 / 0xFF * 136));
			var notificationId = GenerateNotificationId();
			if (info != null)
			{
				Intent intent;
				switch (info.Type)
				{
					// Type 0 opens the chat for the parsed session. Type 1 opens the dashboard.
					case 0:
						var (id, type) = ParseSessionInfo(info);
						intent = new Intent(context, typeof(Activities.Chat))
							.PutExtra("ID", id)
							.PutExtra("Type", (int)type);
						break;
					case 1:
						intent = new Intent(context, typeof(Activities.Dashboard));
						break;
					default:
						intent = null;
						break;
				}

				// Adding the parent stack means Back from the opened screen returns through its
				// parent activities.
				var stackBuilder = Android.App.TaskStackBuilder.Create(context);
				if (intent != null)
				{
					stackBuilder = stackBuilder.AddNextIntentWithParentStack(intent);
				}

				if (stackBuilder != null)
				{
					// The notification's ID is the request code, so UpdateCurrent replaces only
					// the extras of the notification that this one replaces.
					builder.SetContentIntent(stackBuilder.GetPendingIntent(
							notificationId,
							PendingIntentFlags.UpdateCurrent
						))
						.SetAutoCancel(true);
				}
			}

			// Without info, no content intent is set, so tapping does nothing and the notification
			// is not auto-cancelled.
			var manager = (NotificationManager)context.GetSystemService(Context.NotificationService);
			manager.Notify(notificationId, builder.Build());
		}

		/// <summary>
		/// Parses chat session info.
		/// </summary>
		/// <param name="info">The message info.</param>
		/// <returns>Parsed chat session information.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="info"/> is <see langword="null" />.</exception>
		public static (long, UidType) ParseSessionInfo(MessageInfo info)
		{
			// A non-zero receiver type means a group-style session, identified by the receiver.
			// Zero falls back to the sender, as in a one-to-one chat.
			if (info == null) throw new ArgumentNullException(nameof(info));
			return info.ReceiverType != 0
					? (info.ReceiverID, (UidType)info.ReceiverType)
					: (info.SenderID, (UidType)info.SenderType);
		}
	}
}

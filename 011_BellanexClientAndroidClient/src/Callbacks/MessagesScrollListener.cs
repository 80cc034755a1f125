/*
 * Marks messages as read on the server once the user stops scrolling a message list. When the
 * RecyclerView settles to idle, a background task walks the completely visible positions and, for
 * each unread message item, reports it read. Announcement items are also marked read on the server
 * unless the server's copy requires confirmation. Failures for one item are logged and the loop
 * moves on to the next item.
 */
using Android.Support.V7.Widget;
using DavideSteduto.FlexibleAdapter;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Interfaces;
using NLog;
using System;
using System.Threading.Tasks;

namespace Bellanex.Client.AndroidClient.Callbacks
{
	public class MessagesScrollListener : RecyclerView.OnScrollListener
	{
		/// <summary>
		/// Gets the current logger.
		/// </summary>
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <inheritdoc />
		public override void OnScrollStateChanged(RecyclerView recycler, int state)
		{
			// Dragging and settling states are ignored, so the server calls run only once per
			// scroll gesture, after it comes to rest.
			if (state != RecyclerView.ScrollStateIdle) return;
			MarkAllMessagesRead(recycler);
		}

		/// <summary>
		/// Posts mark message as seen/announcement as read requests to the server.
		/// </summary>
		/// <param name="recycler">The recycler view holding the flexible adapter.</param>
		public static void MarkAllMessagesRead(RecyclerView recycler)
		{
			// The server calls run on a thread-pool thread, so the scroll callback returns at
			// once.
			Task.Run(delegate
			{
				var adapter = (FlexibleAdapter)recycler.GetAdapter();
				// Only completely visible positions count; an item cut off at the top or bottom
				// edge stays unread until it is fully shown.
				var startIndex = adapter.FlexibleLayoutManager.FindFirstCompletelyVisibleItemPosition();
				var lastIndex = adapter.FlexibleLayoutManager.FindLastCompletelyVisibleItemPosition();

				for (var i = startIndex; i <= lastIndex; i++)
				{
					if (!(adapter.GetItem(i) is AbstractMessageItem item)) continue;
					if (item.Status != MessageStatus.Unread) continue;
					try
					{
						Main.Client.MessageRead(item.ServerId);
						// After MessageRead, plain messages stop here; only announcements go on to
						// the announcement lookup.
						if (!(item is AnnouncementMessage announcement)) continue;
						var remote = Main.Client.GetAnnouncementById(announcement.Announcement.ZhihuiID);
						// A null lookup or an announcement that needs confirmation is left unread,
						// so the user still has to confirm it.
						if (remote != null && !remote.RequiresConfirmation) Main.Client.MarkAnnouncementRead(announcement.Announcement.ZhihuiID);
					}
					catch (Exception e)
					{
						// Catching inside the loop means one failed request does not stop the
						// remaining visible items from being processed.
						Logger?.Error(e);
					}
				}
			});
		}
	}
}

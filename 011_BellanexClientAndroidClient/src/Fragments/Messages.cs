/*
 * Shows one conversation's messages in a reversed list, where adapter position 0 is the newest
 * message and is drawn at the bottom, and keeps that list in step with the chat client. Stored
 * messages are read in pages of 30. A server history fetch runs only when a page comes back empty,
 * and MessageProjector turns each stored message into a row. Most handlers for the Chat activity's
 * and Main.Client's events queue their list work on a single-worker ActionBlock, which passes each
 * adapter change to the UI thread. Taps and long presses open galleries, players, links or a popup
 * for recall, copy, share, save and forward. OnAttach builds the block before subscribing the
 * handlers, and OnDetach removes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Bellanex.AccessPoint.WebAPI;
using Bellanex.Client.AndroidClient.Callbacks;
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using Bellanex.Client.AndroidClient.Utilities;
using Bellanex.Interfaces;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.MessageTypes;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Common;
using DavideSteduto.FlexibleAdapter.Items;
using AccessPoint.API.V1.Models;
using Java.Lang;
using Newtonsoft.Json;
using Plugin.Connectivity;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using SupportFragment = Android.Support.V4.App.Fragment;
using Uri = Android.Net.Uri;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.Fragments
{
    /// <summary>
    /// Implements the adapter's item-click and endless-scroll callbacks and a layout-change
    /// listener, so the adapter it builds calls OnItemClick and OnLoadMore on this fragment
    /// directly.
    /// </summary>
    public class Messages : SupportFragment, View.IOnLayoutChangeListener, FlexibleAdapter.IOnItemClickListener, FlexibleAdapter.IEndlessScrollListener
    {
        /// <summary>
        /// Request code used when the media gallery is opened. OnActivityResult matches it to
        /// rebind every row once the gallery returns and passes any other code to the base class.
        /// </summary>
        private const int MediaViewerCallback = 100;

        /// <summary>
        /// Built in OnCreateView from the inflated layout, and used for the list, the refresher
        /// spinner and the scroll-down button.
        /// </summary>
        private Binding.messages R;

        /// <summary>
        /// Copied from the hosting Chat activity in OnAttach. Incoming messages and events are
        /// compared against the id and type so that rows from other conversations are ignored.
        /// </summary>
        private long conversationId;
        private UidType conversationType;
        private long conversationVoucher;
        /// <summary>
        /// Passed to every received-message item that MessageProjector builds. OnResume sets it
        /// from the activity. OnNamesChanged also changes it and then rebuilds all rows, so that
        /// rows already shown pick up the new value.
        /// </summary>
        private bool showSender;
        /// <summary>
        /// Decides how @-mention text is shown: a plain expanded string when false, a spannable
        /// from SpanHelpers when true.
        /// </summary>
        private bool canViewProfile;

        /// <summary>
        /// Number of stored messages already taken into the list. It is passed as the position of
        /// the next page to read, so each page continues where the last one ended, and it grows by
        /// one for every message added at the bottom. Example: after a first page of 30 and one
        /// sent message it is 31, so the next page read starts at 31.
        /// </summary>
        private int messagesCount;
        /// <summary>
        /// File time, in 100-nanosecond UTC ticks since 1601, of the oldest message loaded. It
        /// starts at the current time, so a first history fetch is anchored at attach time. Paging
        /// keeps only messages older than this value, and history fetches receive this value minus
        /// one tick.
        /// </summary>
        private long lastMessageTimestamp = DateTime.Now.ToFileTimeUtc();

        /// <summary>
        /// Holds the rows newest first. Position 0 is the newest message, and the reversed layout
        /// draws it at the bottom.
        /// </summary>
        private FlexibleAdapter adapter;
        /// <summary>
        /// Kept so that UnshiftMessage can check whether position 0 is fully visible, meaning the
        /// user is looking at the bottom of the conversation.
        /// </summary>
        private SmoothScrollLinearLayoutManager layoutManager;

        /// <summary>
        /// Runs posted actions one at a time, in posting order. Handlers read the adapter or the
        /// store inside it and then pass the adapter change to the UI thread. It is created in
        /// OnAttach before any event is subscribed, so a subscribed handler never posts to a null
        /// block.
        /// </summary>
        private ActionBlock<Action> refreshAction;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            adapter = new FlexibleAdapter(null, this);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.MessagesFragment, container, false);
            R = new Binding.messages(view);

            adapter = new FlexibleAdapter(null, this);

            // ReverseLayout makes adapter position 0 the bottom row. Inserting at 0 therefore puts
            // a new message at the bottom, and scrolling to 0 shows the newest message.
            layoutManager = new SmoothScrollLinearLayoutManager(Context) { ReverseLayout = true };
            R.ReloadableTable.SetLayoutManager(layoutManager);
            R.ReloadableTable.SetAdapter(adapter);
            R.ReloadableTable.AddItemDecoration(new FlexibleItemDecoration(Context).WithEdge(true));
            R.ReloadableTable.AddOnLayoutChangeListener(this);
            // Pull-to-refresh is off. The refresher's spinner is only switched on and off from
            // code, by Refresh and OnLoadMore.
            R.ReloadableRefresher.Enabled = false;

            var scrollListener = new MessagesScrollListener();
            R.ReloadableTable.AddOnScrollListener(scrollListener);

            // Jumps to the newest message and hides the button. UnshiftMessage shows the button
            // again when a message arrives while the user is scrolled away from the bottom.
            R.ScrollDownButton.Click += (sender, args) =>
            {
                adapter.SmoothScrollToPosition(0);
                R.ScrollDownButton.Visibility = ViewStates.Gone;
            };

            return view;
        }

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            // Only a Chat host supplies the conversation. With any other host the method returns
            // before the block is built and before any event is subscribed, and no first load
            // starts.
            if (!(context is Activities.Chat chatActivity)) return;

            // These values are copied once. Later changes on the activity are not seen here, apart
            // from the flags that OnResume and OnNamesChanged refresh.
            conversationId = chatActivity.SessionId;
            conversationType = chatActivity.SessionType;
            conversationVoucher = chatActivity.SessionVoucher;

            // A single worker keeps queued list updates in posting order. A null action is skipped
            // by the null-conditional call.
            refreshAction = new ActionBlock<Action>(
                    action => { action?.Invoke(); },
                    new ExecutionDataflowBlockOptions
                    {
                        MaxDegreeOfParallelism = 1,
                    });

            // Handlers are attached only after the block exists, because each of them posts to it.
            chatActivity.MessageAdded += OnSendingMessageAdded;
            chatActivity.NamesVisibilityChanged += OnNamesChanged;
            Main.Client.NewEvent += OnClientUpdated;
            Main.Client.MessageDeleted += OnMessageDeleted;
            Main.Client.MessageFailed += OnDeliveryFailed;

            // The first load runs on the thread pool, so the store read and any server fetch do
            // not block attach. The returned task is discarded.
            _ = Task.Run(Refresh);
        }

        public override void OnResume()
        {
            base.OnResume();

            // Display flags are re-read each time the fragment resumes. Rows built afterwards use
            // the activity's current values, and rows already shown keep theirs until they are
            // rebuilt.
            if (!(Activity is Activities.Chat chatActivity)) return;

            showSender = chatActivity.ShowSender;
            canViewProfile = chatActivity.CanViewProfile;
        }

        /// <summary>
        /// Rebuilds every loaded row so that received items take the new showSender value. The
        /// store read runs on the block's worker, and only UpdateDataSet runs on the UI thread.
        /// </summary>
        void OnNamesChanged(object sender, bool showSenderNames)
        {
            showSender = showSenderNames;

            refreshAction.Post(() =>
            {
                // Reads exactly messagesCount messages from position 0, the number already loaded,
                // so paging state does not change. Example: with 45 loaded it reads 45 and
                // replaces all 45 rows.
                var messages = Main.Client.GetSessionMessages(conversationId, conversationType, 0, messagesCount);
                Activity.RunOnUiThread(() =>
                {
                    adapter.UpdateDataSet(messages.AddTimestamps().Select(MessageProjector).ToList());
                });
            });
        }

        public override void OnDetach()
        {
            base.OnDetach();

            // The Chat handlers are removed only if the activity is still a Chat. The client
            // handlers are removed in every case, matching the ones added in OnAttach.
            if (Activity is Activities.Chat chatActivity)
            {
                chatActivity.MessageAdded -= OnSendingMessageAdded;
                chatActivity.NamesVisibilityChanged -= OnNamesChanged;
            }

            Main.Client.MessageDeleted -= OnMessageDeleted;
            Main.Client.NewEvent -= OnClientUpdated;
            Main.Client.MessageFailed -= OnDeliveryFailed;
        }

        /// <summary>
        /// Shows a message the user has just sent without waiting for the server, then reports the
        /// conversation as read. A message whose session id or type differs from this conversation
        /// is ignored.
        /// </summary>
        void OnSendingMessageAdded(object sender, SQLiteChatMessage addedMessage)
        {
            if (addedMessage.SessionID != conversationId || addedMessage.SessionType != (int)conversationType) return;

            refreshAction.Post(() =>
            {
                Activity?.RunOnUiThread(() =>
                {
                    // The activity may be gone by the time the queued work runs on the UI thread.
                    // Nothing is inserted in that case.
                    if (Activity == null || Activity.IsDestroyed) return;
                    // The first load, if it read the store after the message was put there, lists it already.
                    if (adapter.CurrentItems.OfType<AbstractMessageItem>().Any(x => x.ClientId == addedMessage.ClientTrackID)) return;

                    // Insert timestamp if needed
                    if (adapter.ItemCount > 1 && adapter.CurrentItems[0] is AbstractMessageItem message1 &&
                        DateTime.FromFileTimeUtc(addedMessage.TimeStamp).ToLocalTime() - message1.Time.ToLocalTime() >= TimeSpan.FromMinutes(6))
                        adapter.AddItem(0, MessageProjector(ViewModelClient.GenerateTimestampMessage(addedMessage.TimeStamp)));

                    // The message is added at 0 after any divider row, which pushes the divider to
                    // position 1, just above the message on screen. A divider is added only when
                    // more than one row is shown, the newest row is a message, and the new message
                    // is at least 6 minutes later. Example: newest row at 12:00 and new message at
                    // 12:07 give a 7-minute gap, so the divider goes in.
                    adapter.AddItem(0, MessageProjector(addedMessage));
                    // Its stored copy is one more row before the next older page.
                    messagesCount++;

                    void ScrollToBottom()
                    {
                        R.ReloadableTable.SmoothScrollToPosition(0);
                    }
                    // The scroll to the new bottom row is posted with a 100 ms delay instead of
                    // running at once inside this insert.
                    R.ReloadableTable.PostDelayed(ScrollToBottom, 100);
                });
            });

            // Every added message of this conversation also reports it as read. The call runs on
            // the thread pool, outside the block.
            _ = Task.Run(() =>
            {
                Main.Client.SessionBeenRead(conversationId, (HomeItemType)conversationType);
            });
        }

        /// <summary>
        /// Replaces the row of a deleted message with its current stored version, looked up by
        /// server id, so the row keeps its place but shows the new content. If either the stored
        /// message or the shown row is missing, nothing changes.
        /// </summary>
        void OnMessageDeleted(object sender, MessageDeletedEventArgs args)
        {
            if (args.ConversationId != conversationId || args.ConversationType != conversationType) return;

            refreshAction.Post(() =>
            {
                var newMessage = Main.Client.GetMessageByServerId(args.MessageId);

                var messages = adapter.CurrentItems;
                var oldMessage = messages.OfType<AbstractMessageItem>().FirstOrDefault(x => x.ServerId == args.MessageId);
                if (newMessage is null || oldMessage is null) return;

                // The index is found on the block's worker and then used inside the UI-thread
                // action.
                var index = messages.IndexOf(oldMessage);
                Activity.RunOnUiThread(() =>
                {
                    adapter.UpdateItem(index, MessageProjector(newMessage), null);
                });
            });
        }

        /// <summary>
        /// Dispatches client events by type. Each case checks the argument's runtime type and drops
        /// the event when it does not match. Read receipts, session updates and image uploads are
        /// handled here, and upload progress goes straight to the matching sending row.
        /// </summary>
        void OnClientUpdated(ViewModelClient client, ViewModelEventType type, object arg)
        {
            switch (type)
            {
                case ViewModelEventType.MessageRead:
                    {
                        // The argument is a client tracking id. The row with that ClientId is
                        // marked Sent and redrawn. The search and the status change run on the
                        // block's worker, and only NotifyItemChanged goes to the UI thread.
                        if (!(arg is long read)) break;

                        refreshAction.Post(() =>
                        {
                            var message = adapter.CurrentItems.Cast<IFlexible>()
                                .FirstOrDefault(i => i is AbstractMessageItem x && x.ClientId == read);

                            if (message == null) return;

                            var index = adapter.CurrentItems.IndexOf(message);
                            ((AbstractMessageItem)message).Status = MessageStatus.Sent;
                            Activity?.RunOnUiThread(() => adapter.NotifyItemChanged(index));
                        });

                        break;
                    }
                case ViewModelEventType.UploadProgress:
                    {
                        // Runs on the raising thread without the block. The row is matched by
                        // client tracking id, and only the three sent item types that take
                        // progress are updated, each receiving the activity.
                        if (!(arg is ProgressUpdatedEventArgs args)) break;

                        var sendingMessage = adapter.CurrentItems
                            .OfType<AbstractMessageItem>()
                            .FirstOrDefault(x => x.ClientId == args.MessageTrackingId);

                        // With no matching row the handler ends here. A matched row of any other
                        // type falls through to the break below, with the same result.
                        if (sendingMessage == null) return;

                        switch (sendingMessage)
                        {
                            case MediaBundleSent sent:
                                sent.UpdateProgress(args.Percentage, Activity);
                                return;
                            case FileBundleSent sent:
                                sent.UpdateProgress(args.Percentage, Activity);
                                return;
                            case VoicemailSent sent:
                                sent.UpdateProgress(args.Percentage, Activity);
                                return;
                        }

                        break;
                    }
                case ViewModelEventType.SessionUpdate:
                    {
                        // The argument is the batch of newly stored messages. Each message from
                        // this conversation either replaces a pending row, updates a shown row, is
                        // added at the bottom, or is skipped.
                        if (!(arg is List<SQLiteChatMessage> newMessages)) break;

                        // Just reset adapter if it's currently empty
                        if (adapter.ItemCount == 0)
                        {
                            // An empty list is filled by a full Refresh instead of a merge. The
                            // task is not awaited, and the rest of the batch is not used.
                            _ = Refresh();
                            break;
                        }

                        foreach (var message in newMessages)
                        {
                            if (message.SessionID != conversationId || message.SessionType != (int)conversationType) continue;

                            var messages = adapter.CurrentItems;

                            // Update the pending message once its copy has arrived, whether or not
                            // the echo (MessageRead) has marked it Sent yet
                            var old = messages.OfType<AbstractMessageItem>()
                                .Where(x => x.Status == MessageStatus.Sending || x.Status == MessageStatus.Sent)
                                .FirstOrDefault(x => x.ClientId == message.ClientTrackID);
                            if (old != null)
                            {
                                // The pending row is replaced by one built from the incoming
                                // message. Its index is looked up inside the queued action,
                                // against the list read above.
                                refreshAction.Post(() =>
                                {
                                    var oldIndex = messages.IndexOf(old);
                                    Activity?.RunOnUiThread(UpdateOldMessage);

                                    #pragma warning disable CA1416
                                    void UpdateOldMessage()
                                    {
                                        adapter.UpdateItem(oldIndex, MessageProjector(message), null);
                                    }
                                    #pragma warning restore CA1416
                                });

                                continue;
                            }

                            // Rows are newest first, so the first one whose ServerId is not above
                            // the message's InstanceReceiveTime is the newest row at or below it.
                            // Example: shown ids 105, 103 and 100; an incoming 106 finds 105, 103
                            // finds itself, and 99 finds nothing.
                            var visibleMessages = messages.OfType<AbstractMessageItem>();
                            var previous = visibleMessages.FirstOrDefault(x => x.ServerId <= message.InstanceReceiveTime);

                            // No such row means every shown message is above it, or no message row
                            // is shown at all. The message is then not added here.
                            if (previous is null) continue;

                            // Logging only. An own message with status 0, sent within the last 10
                            // minutes, got here without matching a pending row by client tracking
                            // id, so its ids and the ids of rows still Sending are written to the
                            // log. Processing then continues as for any other message.
                            if (message.SenderID == Main.Client.Uid && message.SenderType == (int)UidType.User 
                                && message.Status == 0)
                            {
                                if (DateTime.UtcNow - DateTime.FromFileTimeUtc(message.TimeStamp) <= TimeSpan.FromMinutes(10))
                                {
                                    Logger?.Warn($"Echo passed both checks. Client Tracking: {message.ClientTrackID}; Server Tracking: {message.InstanceReceiveTime}.");

                                    var sendingMessages = visibleMessages.Where(x => x.Status == MessageStatus.Sending);
                                    Logger?.Warn("Sending messages: [" + string.Join(";", sendingMessages.Select(x => x.ClientId)) + "]");
                                }
                            }

                            // The index is taken now, outside the queued action, from the list as
                            // it stands at this point.
                            var index = messages.IndexOf(previous);
                            // An equal id means this message is already shown, so its row is
                            // re-projected in place, and processing moves on to the next message
                            // in the batch.
                            if (previous.ServerId == message.InstanceReceiveTime)
                            {
                                refreshAction.Post(() =>
                                {
                                    Activity?.RunOnUiThread(UpdateCurrent);
                                    #pragma warning disable CA1416
                                    void UpdateCurrent()
                                    {
                                        adapter.UpdateItem(index, MessageProjector(message), null);
                                    }
                                    #pragma warning restore CA1416
                                });
                                continue;
                            }

                            // Example continued: an incoming 106 above a newest row of 105 is
                            // added at position 0, the bottom, and counted in messagesCount so the
                            // next older page starts one row later.
                            refreshAction.Post(() =>
                            {
                                Activity?.RunOnUiThread(UnshiftMessage);
                                #pragma warning disable CA1416
                                void UnshiftMessage()
                                {
                                    adapter.AddItem(0, MessageProjector(message));
                                    messagesCount++;
                                    // When position 0 is fully visible the user is at the bottom,
                                    // so the list follows the new message after 300 ms. Otherwise
                                    // the view stays where it is and the scroll-down button
                                    // appears.
                                    if (layoutManager.FindFirstCompletelyVisibleItemPosition() == 0)
                                    {
                                        adapter.NotifyDataSetChanged();
                                        R.ReloadableTable.PostDelayed(() => 
                                        { 
                                            adapter.SmoothScrollToPosition(0);
                                        }, 300);
                                    }
                                    else R.ScrollDownButton.Visibility = ViewStates.Visible;
                                }
                                #pragma warning restore CA1416
                            });
                        }
                        break;
                    }
                // Refreshes the cached copy of an uploaded image. The remote URL is the user file
                // storage prefix plus the uploaded path, and the local file is offered as its disk
                // cache. When that returns false, the cache entry is invalidated on every cache
                // level, waiting until it finishes, and the image is preloaded again. Any
                // exception is swallowed, so image errors do not reach the event raiser.
                case ViewModelEventType.ImageUpload:
                    {
                        if (!(arg is ViewModelEventImageUpload args)) break;

                        // Reload main image
                        try
                        {
                            var remote = client.UserFileStorage + args.RemoteImg;
                            var success = FFImageLoading.ImageService.Instance
                                .LoadUrl(remote)
                                .UseDiskCacheFrom(args.LocalImg);
                            if (!success)
                            {
                                FFImageLoading.ImageService.Instance
                                    .InvalidateCacheEntryAsync(remote, FFImageLoading.Cache.CacheType.All, true).Wait();
                                _ = FFImageLoading.ImageService.Instance.LoadUrl(remote).PreloadAsync();
                            }
                        }
                        catch { }

                        break;
                    }
                // Same steps as ImageUpload, but for the thumbnail URL with ?type=thumb appended.
                // Here the invalidation is started without waiting for it, and the preload has its
                // own catch as well.
                case ViewModelEventType.VideoThumbnailUpload:
                    {
                        if (!(arg is ViewModelEventImageUpload args)) break;

                        // Reload thumbnail
                        try
                        {
                            var remote = client.UserFileStorage + args.RemoteImg + "?type=thumb";
                            var success = FFImageLoading.ImageService.Instance
                                .LoadUrl(remote)
                                .UseDiskCacheFrom(args.LocalImg);
                            if (!success)
                            {
                                _ = FFImageLoading.ImageService.Instance.InvalidateCacheEntryAsync(remote, FFImageLoading.Cache.CacheType.All, true);
                                try
                                {
                                    _ = FFImageLoading.ImageService.Instance.LoadUrl(remote).PreloadAsync();
                                }
                                catch {}
                            }
                        }
                        catch { }

                        break;
                    }
            }
        }
        
        /// <summary>
        /// Removes the row of a message the client reports as failed. The row is matched by client
        /// tracking id first, and by server tracking id only when that finds nothing. With no match
        /// nothing changes. The search runs on the block's worker and the removal on the UI thread.
        /// </summary>
        void OnDeliveryFailed(object sender, MessageFailedEventArgs args)
        {
            refreshAction.Post(() =>
            {
                var messages = adapter.CurrentItems.OfType<AbstractMessageItem>().ToList();
                var message = messages.FirstOrDefault(x => x.ClientId == args.ClientTrackingId) ??
                              messages.FirstOrDefault(x => x.ServerId == args.ServerTrackingId);
                if (message is null) return;

                var index = adapter.CurrentItems.IndexOf(message);
                Activity?.RunOnUiThread(() =>
                {
                    adapter.RemoveItem(index);
                    adapter.NotifyDataSetChanged();
                });
            });
        }

        /// <summary>
        /// Handles taps on a row or on a view inside it. Each case matches the item type together
        /// with its view holder type, so a tap whose holder is missing or of another type does
        /// nothing, and a row still Sending ignores taps.
        /// </summary>
        public bool OnItemClick(View view, int position)
        {
            if (!(Activity is Activities.Chat chatActivity)) return false;

            // The keyboard is hidden for every tap from a Chat host, even when the tap then does
            // nothing.
            UIHelpers.HideKeyboard(Activity);

            var clickedItem = adapter.GetItem(position);
            
            // FindViewHolderForAdapterPosition returns null for a row that has no laid-out view,
            // and then no case matches.
            var holder = R.ReloadableTable.FindViewHolderForAdapterPosition(position);
            switch (clickedItem)
            {
                case AnnouncementMessage announcement when holder is AnnouncementMessageHolder h:
                    {
                        if (announcement.Status == MessageStatus.Sending) break;

                        if (view == h.MessageTitle || view == h.MessageBody)
                        {
                            // Opens a new Chat screen for the group chat the announcement belongs
                            // to, carrying the announcement serialized to JSON as the Announcement
                            // extra. Nothing opens if the client finds no announcement for the
                            // item's ZhihuiID.
                            var announcementObject = Main.Client.GetAnnouncementById(announcement.Announcement.ZhihuiID);
                            if (announcementObject is null) break;
                            var intent = new Intent(Context, typeof(Activities.Chat))
                                .PutExtra("ID", announcementObject.ChatId)
                                .PutExtra("Type", (int)UidType.GroupChat)
                                .PutExtra("Announcement", JsonConvert.SerializeObject(announcementObject));
                            StartActivity(intent);

                            // A Chat screen that was itself opened for an announcement closes
                            // after starting the next one, so it does not stay beneath it.
                            if (Activity.Intent.HasExtra("Announcement")) Activity.Finish();
                        }
                        else if (view == h.ResendButton)
                        {
                            chatActivity.ResendMessage(announcement.ClientId);
                        }
                        else if (view == h.Icon)
                        {
                            chatActivity.ShowUserProfile(announcement.SenderId);
                        }
                        break;
                    }
                case MediaMessage media when holder is MediaMessageHolder h:
                    {
                        if (media.Status == MessageStatus.Sending) break;

                        if (view == h.MessageBubble)
                        {
                            // The gallery takes its lists oldest first, so the newest-first media
                            // rows are reversed, and MediaTypes marks which entries are media
                            // bundles. Example: rows m3, m2, m1 become m1, m2, m3, so tapping m3
                            // passes InitialIndex 2.
                            var all = adapter.CurrentItems.OfType<IMediaMessage>().Reverse().ToList();
                            var index = all.IndexOf(media);
                            var urls = all.Select(x => x.MediaUrl);
                            var mediaBundles = all.Select(x => x is MediaBundleMessage).ToArray();

                            var intent = new Intent(Context, typeof(Activities.MediaGallery))
                                .PutExtra("MediaURLs", urls.ToArray())
                                .PutExtra("MediaTypes", mediaBundles)
                                .PutExtra("InitialIndex", index);
                            StartActivityForResult(intent, MediaViewerCallback);
                        }
                        else if (view == h.ResendButton)
                        {
                            chatActivity.ResendMessage(media.ClientId);
                        }
                        else if (view == h.Icon)
                        {
                            chatActivity.ShowUserProfile(media.SenderId);
                        }
                        break;
                    }
                case PlainMessage plain when holder is PlainMessageHolder h:
                    {
                        if (plain.Status == MessageStatus.Sending) break;

                        if (view == h.ResendButton)
                        {
                            chatActivity.ResendMessage(plain.ClientId);
                        }
                        else if (view == h.Icon)
                        {
                            chatActivity.ShowUserProfile(plain.SenderId);
                        }
                        break;
                    }
                case MediaBundleMessage bundle when holder is MediaMessageHolder h:
                    {
                        if (bundle.Status == MessageStatus.Sending) break;

                        if (view == h.MessageBubble)
                        {
                            // Image bundles open the same gallery with the same oldest-first lists
                            // as single media messages.
                            if (bundle.Type == MediaType.Image)
                            {
                                var all = adapter.CurrentItems.OfType<IMediaMessage>().Reverse().ToList();
                                var index = all.IndexOf(bundle);
                                var urls = all.Select(x => x.MediaUrl);
                                var mediaBundles = all.Select(x => x is MediaBundleMessage).ToArray();

                                var intent = new Intent(Context, typeof(Activities.MediaGallery))
                                    .PutExtra("MediaURLs", urls.ToArray())
                                    .PutExtra("MediaTypes", mediaBundles)
                                    .PutExtra("InitialIndex", index);
                                StartActivityForResult(intent, MediaViewerCallback);
                            }
                            else if (bundle.Type == MediaType.Video)
                            {
                                // Video playback is refused below API level 16 (JellyBean) with a
                                // dialog that has only an OK button. The break then leaves the
                                // switch without opening the gallery.
                                if (Build.VERSION.SdkInt < BuildVersionCodes.JellyBean)
                                {
                                    new AlertDialog.Builder(Context).SetCancelable(false)
                                        .SetIcon(Resource.Drawable.BallonBackground).SetTitle(Resource.String.IdiomOutdatedTitle).SetMessage(Resource.String.IdiomOutdatedForVideoPlaybackMessage)
                                        .SetPositiveButton(Resource.String.LabelOk, (sender, args) => { })
                                        .Show();

                                    break;
                                }
                                else if (CrossConnectivity.IsSupported && !CrossConnectivity.Current.IsConnected)
                                {
                                    new AlertDialog.Builder(Context).SetCancelable(false)
                                        .SetIcon(Resource.Drawable.BallonBackground).SetTitle(Resource.String.InfoNetworkUnavailableTitle).SetMessage(Resource.String.InfoNetworkUnavailableForVideoPlaybackMessage)
                                        .SetPositiveButton(Resource.String.LabelOk, (sender, args) => { })
                                        .Show();

                                    break;
                                }
                                
                                // Videos that pass both checks open in the gallery with the same
                                // oldest-first lists as images.
                                var all = adapter.CurrentItems.OfType<IMediaMessage>().Reverse().ToList();
                                var index = all.IndexOf(bundle);
                                var urls = all.Select(x => x.MediaUrl);
                                var mediaBundles = all.Select(x => x is MediaBundleMessage).ToArray();

                                var intent = new Intent(Context, typeof(Activities.MediaGallery))
                                    .PutExtra("MediaURLs", urls.ToArray())
                                    .PutExtra("MediaTypes", mediaBundles)
                                    .PutExtra("InitialIndex", index);
                                StartActivityForResult(intent, MediaViewerCallback);
                            }
                        }
                        else if (view == h.ResendButton)
                        {
                            chatActivity.ResendMessage(bundle.ClientId);
                        }
                        else if (view == h.Icon)
                        {
                            chatActivity.ShowUserProfile(bundle.SenderId);
                        }
                        break;
                    }
                case FileBundleMessage bundle when holder is FileBundleHolder h:
                    {
                        if (bundle.Status == MessageStatus.Sending) break;

                        if (view == h.ResendButton)
                        {
                            chatActivity.ResendMessage(bundle.ClientId);
                        }
                        else if (view == h.Icon)
                        {
                            chatActivity.ShowUserProfile(bundle.SenderId);
                        }
                        else if (view == h.MessageBubble)
                        {
                            // The file viewer receives only the message's server id, as the
                            // Message extra.
                            var intent = new Intent(Context, typeof(Activities.FileExplorer)).PutExtra("Message", bundle.ServerId);
                            StartActivity(intent);
                        }
                        break;
                    }
                case VoicemailMessage voicemail when holder is VoicemailHolder h:
                    {
                        if (voicemail.Status == MessageStatus.Sending) break;

                        if (view == h.ResendButton)
                        {
                            chatActivity.ResendMessage(voicemail.ClientId);
                        }
                        else if (view == h.Icon)
                        {
                            chatActivity.ShowUserProfile(voicemail.SenderId);
                        }
                        else if (view == h.MessageBubble)
                        {
                            // Only one player dialog is shown at a time. An existing fragment
                            // tagged Player blocks a second one, and so does a missing activity.
                            if (Activity != null && Activity.SupportFragmentManager.FindFragmentByTag("Player") == null)
                            {
                                new AudioPlayer
                                {
                                    AudioPath = voicemail.URL,
                                    MessageId = voicemail.ServerId
                                }.Show(Activity.SupportFragmentManager, "Player");
                            }
                        }
                        break;
                    }
                case WebsitePreview preview when holder is WebsitePreviewHolder h:
                    {
                        if (preview.Status == MessageStatus.Sending) break;

                        if (view == h.ResendButton)
                        {
                            chatActivity.ResendMessage(preview.ClientId);
                        }
                        else if (view == h.Icon)
                        {
                            chatActivity.ShowUserProfile(preview.SenderId);
                        }
                        else if (view == h.MessageBubble)
                        {
                            var intent = new Intent(Intent.ActionView, Uri.Parse(preview.Website.ToString()));
                            // ResolveActivity returns null when no installed app can view the
                            // link. A toast is then shown instead of starting the intent, since
                            // starting it with no handler would throw.
                            if (intent.ResolveActivity(Activity.PackageManager) != null) 
                                StartActivity(intent);
                            else Toast.MakeText(Activity, Resource.String.NoActivityFoundForActionViewHint, ToastLength.Long).Show();
                        }
                        break;
                    }
            }

            // False is returned for every tap, whether handled or not.
            return false;
        }
        
        public void OnLayoutChange(View view, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom) 
        {
        }

        /// <summary>
        /// Loads the newest page of up to 30 stored messages and replaces the whole list with it.
        /// If the store has none, it asks the server for history, ignores any error, and reads
        /// again from position messagesCount. The count and the oldest timestamp are updated off
        /// the UI thread before the list is filled through the block.
        /// </summary>
        async Task Refresh()
        {
            // The spinner is turned on before the read, and PopulateMessages turns it off.
            Activity?.RunOnUiThread(() =>
            {
                R.ReloadableRefresher.Refreshing = true;
            });

            var messages = Main.Client.GetSessionMessages(conversationId, conversationType, 0, 30);
            if (messages.Count == 0)
            {
                try
                {
                    // Group chats and other conversation types use different history calls, and
                    // both receive the oldest-loaded time minus one tick. Example: on a first load
                    // lastMessageTimestamp is the attach time, so the call gets a point one tick
                    // before it.
                    if (conversationType == UidType.GroupChat)
                        await Main.Client.RefreshGroupChatHistory(conversationId, DateTime.FromFileTimeUtc(lastMessageTimestamp - 1)).ConfigureAwait(false);
                    else await Main.Client.RefreshPeerChatHistory(conversationId, conversationType, DateTime.FromFileTimeUtc(lastMessageTimestamp - 1)).ConfigureAwait(false);
                }
                catch {}
                // The second read starts at messagesCount rather than 0. When nothing has been
                // loaded yet, that count is 0.
                messages = Main.Client.GetSessionMessages(conversationId, conversationType, messagesCount, 30);
            }

            // Example: a page of 30 on an empty list makes messagesCount 30 and sets
            // lastMessageTimestamp to the last entry's time. An empty page leaves the timestamp
            // unchanged through the ?? fallback.
            messagesCount += messages.Count;
            lastMessageTimestamp = messages.LastOrDefault()?.TimeStamp ?? lastMessageTimestamp;

            refreshAction.Post(() =>
            {
                Activity?.RunOnUiThread(PopulateMessages);

                #pragma warning disable CA1416
                void PopulateMessages()
                {
                    // The stored list goes through AddTimestamps, each entry goes through
                    // MessageProjector, and the result replaces the data set in one call.
                    adapter.UpdateDataSet(messages.AddTimestamps().Select(MessageProjector).ToList());

                    R.ReloadableRefresher.Refreshing = false;
                    R.ScrollDownButton.Visibility = ViewStates.Gone;

                    // The endless-scroll listener is cleared and set again, with a new progress
                    // item, every time the list is replaced. The item is a system-message row
                    // whose prompt is the beginning-of-history string.
                    adapter.SetEndlessScrollListener(null, null);
                    adapter.SetEndlessScrollListener(this, new PlainSystemMessage(new SQLiteChatMessage()
                    {
                        Content = JsonConvert.SerializeObject(new SystemNotificationMessage() { Prompt = GetString(Resource.String.SystemMessageHasReachedBeginningOfHistory) })
                    }));
                }
                #pragma warning restore CA1416
            });
        }

        /// <summary>
        /// Turns one stored message into a list row. System notifications become
        /// PlainSystemMessage. Other messages are sorted by their CompositedContent code and by
        /// whether SenderID equals the client's Uid, which picks the Sent or Received class, and
        /// received items get showSender. Codes outside the listed cases give a red error row.
        /// </summary>
        AbstractFlexibleItem MessageProjector(SQLiteChatMessage message)
        {
            if (message.Type == (int)MessageType.SystemNotification)
            {
                return new PlainSystemMessage(message);
            }

            // Only the sender id is compared here, not the sender type.
            var isFromSelf = message.SenderID == Main.Client.Uid;
            AbstractMessageItem item;
            switch ((CompositedMessageType)message.CompositedContent)
            {
                case CompositedMessageType.PlainText:
                    {
                        item = isFromSelf
                            ? (AbstractMessageItem)new PlainMessageSent(message)
                            : new PlainMessageReceived(message, showSender);
                        break;
                    }
                case CompositedMessageType.Zhihui:
                    {
                        item = isFromSelf
                            ? (AbstractMessageItem)new AnnouncementSent(message)
                            : new AnnouncementReceived(message, showSender);
                        break;
                    }
                case CompositedMessageType.Images:
                    {
                        item = isFromSelf
                            ? (AbstractMessageItem)new MediaMessageSent(message)
                            : new MediaMessageReceived(message, showSender);
                        break;
                    }
                case CompositedMessageType.PlainTextWithAt:
                    {
                        // @-mention text is deserialized from JSON. Without profile access, the
                        // mentions are expanded into a plain string; with it, SpanHelpers builds a
                        // spannable. A null result shows the raw content, and any exception shows
                        // the error label in red.
                        ICharSequence content;
                        try
                        {
                            var textWithAt = JsonConvert.DeserializeObject<MessagePlainTextWithAt>(message.Content);
                            if (textWithAt != null)
                            {
                                content = !canViewProfile
                                    ? new Java.Lang.String(Main.Client.MyHomePage.ExpandAtMessage(textWithAt))
                                    : SpanHelpers.GetSpannable(textWithAt, conversationId, out _);
                            }
                            else content = new Java.Lang.String(message.Content);
                        }
                        catch
                        {
                            var span = new SpannableString(GetString(Resource.String.LabelErrorTitle));
                            // ExclusiveExclusive over the range 0 to the label's length colours
                            // the whole label red.
                            span.SetSpan(new ForegroundColorSpan(Color.Red), 0, span.Length(), SpanTypes.ExclusiveExclusive);
                            content = span;
                        }

                        item = isFromSelf
                            ? (AbstractMessageItem)new PlainMessageSent(message, content)
                            : new PlainMessageReceived(message, content, showSender);
                        break;
                    }
                case CompositedMessageType.MediaBundle:
                    {
                        item = isFromSelf
                            ? (AbstractMessageItem)new MediaBundleSent(message)
                            : new MediaBundleReceived(message, showSender);
                        break;
                    }
                case CompositedMessageType.FileBundle:
                    {
                        item = isFromSelf
                            ? (AbstractMessageItem)new FileBundleSent(message)
                            : new FileBundleReceived(message, showSender);
                        break;
                    }
                case CompositedMessageType.Audio:
                    {
                        item = isFromSelf
                            ? (AbstractMessageItem)new VoicemailSent(message)
                            : new VoicemailReceived(message, showSender);
                        break;
                    }
                case CompositedMessageType.WebsitePreview:
                    {
                        item = isFromSelf
                            ? (AbstractMessageItem)new WebsitePreviewSent(message)
                            : new WebsitePreviewReceived(message, showSender);
                        break;
                    }
                case CompositedMessageType.MultiPartTextMessage:
                    {
                        // Multi-part text is parsed and formatted for the client's Uid, and a null
                        // display string shows the red error label. Received messages of this kind
                        // use TintedMessageReceived instead of PlainMessageReceived.
                        var parts = MessageParser.MultiPartTextMessage.Parse(message.Content);
                        var plain = MessageFormatter.MultiPartTextMessage.Create(Main.MessageResolver).GetDisplayString(parts, Main.Client.Uid);
                        ICharSequence content;
                        if (plain != null)
                        {
                            content = new Java.Lang.String(plain);
                        }
                        else
                        {
                            var span = new SpannableString(GetString(Resource.String.LabelErrorTitle));
                            span.SetSpan(new ForegroundColorSpan(Color.Red), 0, span.Length(), SpanTypes.ExclusiveExclusive);
                            content = span;
                        }

                        item = isFromSelf
                            ? (AbstractMessageItem) new PlainMessageSent(message, content)
                            : new TintedMessageReceived(message, content, showSender);
                        break;
                    }
                default:
                    {
                        // As a fallback
                        message.CompositedContent = (byte)CompositedMessageType.PlainText;
                        var span = new SpannableString(GetString(Resource.String.LabelErrorTitle));
                        span.SetSpan(new ForegroundColorSpan(Color.Red), 0, span.Length(), SpanTypes.ExclusiveExclusive);

                        item = isFromSelf
                            ? (AbstractMessageItem)new PlainMessageSent(message, span)
                            : new PlainMessageReceived(message, span, showSender);
                        break;
                    }
            }

            // Both long-click handlers are attached on every projection, so a row rebuilt by
            // UpdateItem or UpdateDataSet has them on its new item too.
            item.AvatarLongClick += OnProfileIconLongClicked;
            item.MessageLongClick += OnMessageLongClicked;
            
            return item;
        }

        void OnLoadRemoteMessages(object sender, EventArgs e)
        {
            Activity?.RunOnUiThread(() =>
            {
                R.ReloadableRefresher.Refreshing = false;
            });
        }

        /// <summary>
        /// Asks the server to delete a message by its server id, with the client's Uid and session
        /// key, and reports the outcome in a snackbar on the UI thread. The call blocks, which is
        /// why the menus run it through Task.Run. A result of 0 means success and any other value
        /// means failure. A ChatClientException shows its own message.
        /// </summary>
        void TakeBackMessage(AbstractMessageItem message)
        {
            try
            {
                var result = WebApis.DeleteMessage(message.ServerId, Main.Client.Uid, Main.Client.SessionKey);
                if (result == 0)
                {
                    Activity?.RunOnUiThread(() =>
                    {
                        Snackbar.Make(R.ReloadableTable, Resource.String.MessageWithdrawSucceededHint, Snackbar.LengthLong).Show();
                    });
                }
                else
                {
                    Activity?.RunOnUiThread(() =>
                    {
                        Snackbar.Make(R.ReloadableTable, Resource.String.MessageWithdrawFailedHint, Snackbar.LengthLong).Show();
                    });
                }
            }
            catch (ChatClientException exception)
            {
                Activity?.RunOnUiThread(() =>
                {
                    Snackbar.Make(R.ReloadableTable, exception.Message, Snackbar.LengthLong).Show();
                });
            }
        }
        
        /// <summary>
        /// Builds and shows a popup of actions for the long-pressed row. Rows whose status is Sent
        /// or Sending get no menu: their case breaks before inflating, and the size check at the
        /// end returns. The menu resource, the hidden items and the handled actions depend on the
        /// message type.
        /// </summary>
        void OnMessageLongClicked(object sender, MessageLongClickEventArgs args)
        {
            var view = (View) sender;
            var popup = new Android.Support.V7.Widget.PopupMenu(Context, view);

            switch (args.Message)
            {
                case PlainMessage plain:
                    {
                        if (plain.Status == MessageStatus.Sent || plain.Status == MessageStatus.Sending) break;

                        popup.MenuInflater.Inflate(Resource.Menu.MessageBallonOperations, popup.Menu);
                        // Recall stays visible only for the sender or a conversation admin, and
                        // only for messages at most 3 days old. IsUserAdmin runs only when someone
                        // else sent the message. Example: an own message 4 days old passes the
                        // sender test but fails the age test, so Recall is hidden.
                        if (!(plain.SenderId == Main.Client.Uid || Main.Client.IsUserAdmin(conversationId, Main.Client.Uid)) || DateTime.Now - plain.Time > TimeSpan.FromDays(3))
                        {
                            popup.Menu.FindItem(Resource.Id.ActionRecall).SetVisible(false);
                        }

                        // The share item's provider receives a text/plain intent with the message
                        // body, so sharing needs no click handler of its own.
                        var intent = ShareCompat.IntentBuilder.From(Activity)
                            .SetType("text/plain")
                            .SetText(plain.Body).Intent;
                        ((Android.Support.V7.Widget.ShareActionProvider)Android.Support.V4.View.MenuItemCompat.GetActionProvider(popup.Menu.FindItem(Resource.Id.ActionShare))).SetShareIntent(intent);

                        // Recall runs the blocking delete off the UI thread. Forward hands the
                        // body text to the Chat activity as PlainText. Copy puts the body on the
                        // clipboard under the message label.
                        popup.MenuItemClick += (o, e) =>
                        {
                            switch (e.Item.ItemId)
                            {
                                case Resource.Id.ActionRecall:
                                    {
                                        Task.Run(() =>
                                        {
                                            TakeBackMessage(plain);
                                        });
                                        break;
                                    }
                                case Resource.Id.ActionForward:
                                    {
                                        if (!(Activity is Activities.Chat chatActivity)) break;
                                        chatActivity.ForwardMessage(plain.Body.ToString(), CompositedMessageType.PlainText);
                                        break;
                                    }
                                case Resource.Id.ActionCopy:
                                    {
                                        var clipboard = (Android.Content.ClipboardManager)Context.GetSystemService(Context.ClipboardService);
                                        clipboard.PrimaryClip = ClipData.NewPlainText(GetString(Resource.String.LabelClipboardForMessage), plain.Body.ToString());
                                        break;
                                    }
                            }
                        };
                        break;
                    }
                case MediaMessage media:
                    {
                        if (media.Status == MessageStatus.Sent || media.Status == MessageStatus.Sending) break;

                        popup.MenuInflater.Inflate(Resource.Menu.MediaMessageBallonOperations, popup.Menu);
                        if (!(media.SenderId == Main.Client.Uid || Main.Client.IsUserAdmin(conversationId, Main.Client.Uid)) || DateTime.Now - media.Time > TimeSpan.FromDays(3))
                        {
                            popup.Menu.FindItem(Resource.Id.ActionRecall).SetVisible(false);
                        }

                        popup.MenuItemClick += (o, e) =>
                        {
                            switch (e.Item.ItemId)
                            {
                                case Resource.Id.ActionSaveMedia:
                                    {
                                        // Saved to the DCIM directory under a name made of the
                                        // local time in yyyyMMdd-HHmmss form plus the URL's
                                        // extension. The toast appears as soon as the download is
                                        // queued.
                                        DownloadHelpers.Enqueue(Context, media.MediaUrl, $"{DateTime.Now:yyyyMMdd-HHmmss}{System.IO.Path.GetExtension(media.MediaUrl)}", Android.OS.Environment.DirectoryDcim, true);
                                        Toast.MakeText(Context, Resource.String.LabelDownloaded, ToastLength.Long).Show();
                                        break;
                                    }
                                case Resource.Id.ActionCopy:
                                    {
                                        var clipboard = (Android.Content.ClipboardManager)Context.GetSystemService(Context.ClipboardService);
                                        clipboard.PrimaryClip = ClipData.NewPlainText(GetString(Resource.String.LabelClipboardForMessage), media.MediaUrl);
                                        break;
                                    }
                                case Resource.Id.ActionForward:
                                    {
                                        Task.Run(async () =>
                                        {
                                            try
                                            {
                                                // Forwarding first asks the client whether the file
                                                // may be forwarded, and stops with a snackbar if
                                                // not.
                                                var result = await Main.Client.CanForwardFile(media.MediaUrl);
                                                if (!result)
                                                {
                                                    Activity?.RunOnUiThread(() =>
                                                    {
                                                        Snackbar.Make(R.ReloadableTable, Resource.String.MessageForwardFailedPleaseTryAgainLaterHint, Snackbar.LengthLong).Show();
                                                    });

                                                    return;
                                                }
                                                
                                                // The image is forwarded by its path with the
                                                // storage prefix removed, ignoring case, and a size
                                                // scaled to a height of 100. Example: Ratio 1.5
                                                // gives Width 150 and Height 100.
                                                var pendingMessage = JsonConvert.SerializeObject(new MessageImage()
                                                {
                                                    MediaUrl = media.MediaUrl.Replace(Main.Client.UserFileStorage, string.Empty, StringComparison.OrdinalIgnoreCase),
                                                    Width = (int)(media.Ratio * 100),
                                                    Height = 100,
                                                    Thumbnail = media.Thumbnail,
                                                    Type = 1,
                                                });

                                                Activity?.RunOnUiThread(() =>
                                                {
                                                    // ForwardMessage is called on the UI thread, and
                                                    // only if the host is still a Chat at that moment.
                                                    var chatActivity = Activity as Activities.Chat;
                                                    chatActivity?.ForwardMessage(pendingMessage, CompositedMessageType.Images);
                                                });
                                            }
                                            catch (ChatClientException exception)
                                            {
                                                Activity?.RunOnUiThread(() =>
                                                {
                                                    Snackbar.Make(R.ReloadableTable, exception.Message, Snackbar.LengthLong).Show();
                                                });
                                            }
                                            catch (System.Exception exception)
                                            {
                                                // Client errors show their own message in a
                                                // snackbar. Any other error is logged and shown as a
                                                // generic error.
                                                Logger?.Error(exception);
                                                Activity?.RunOnUiThread(() =>
                                                {
                                                    Snackbar.Make(R.ReloadableTable, Resource.String.LabelErrorOccurredHint, Snackbar.LengthLong).Show();
                                                });
                                            }
                                        });
                                        
                                        break;
                                    }
                                case Resource.Id.ActionRecall:
                                    {
                                        Task.Run(() =>
                                        {
                                            TakeBackMessage(media);
                                        });
                                        break;
                                    }
                            }
                        };
                        break;
                    }
                case MediaBundleMessage bundle:
                    {
                        if (bundle.Status == MessageStatus.Sent || bundle.Status == MessageStatus.Sending) break;

                        popup.MenuInflater.Inflate(Resource.Menu.MediaMessageBallonOperations, popup.Menu);
                        if (!(bundle.SenderId == Main.Client.Uid || Main.Client.IsUserAdmin(conversationId, Main.Client.Uid)) || DateTime.Now - bundle.Time > TimeSpan.FromDays(3))
                        {
                            popup.Menu.FindItem(Resource.Id.ActionRecall).SetVisible(false);
                        }

                        popup.MenuItemClick += (o, e) =>
                        {
                            switch (e.Item.ItemId)
                            {
                                case Resource.Id.ActionSaveMedia:
                                    {
                                        _ = Task.Run(async () =>
                                        {
                                            try
                                            {
                                                // The saved file's extension comes from the server's
                                                // file info, not from the URL. The request path is
                                                // the URL with the media storage prefix removed. An
                                                // empty extension becomes .mp4 and any other is
                                                // lowercased, so a path ending in .JPG gives .jpg.
                                                // Errors are only logged.
                                                var fileInfo = await Main.Client.AccessPointClient.File.GetMediaFileInfoAsync(new APIGetFileInfo
                                                {
                                                    Type = 1,
                                                    PathName = bundle.MediaUrl.Replace(Main.Client.UserMediaFileStorage, string.Empty),
                                                }).ConfigureAwait(false);

                                                var extension = System.IO.Path.GetExtension(fileInfo.Result.Path);
                                                if (string.IsNullOrEmpty(extension))
                                                {
                                                    extension = ".mp4";
                                                }
                                                else
                                                {
                                                    extension = extension.ToLowerInvariant();
                                                }

                                                DownloadHelpers.Enqueue(Context, bundle.MediaUrl, $"{DateTime.Now:yyyyMMdd-HHmmss}{extension}", Android.OS.Environment.DirectoryDcim, true);
                                                Activity?.RunOnUiThread(() =>
                                                {
                                                    Toast.MakeText(Context, Resource.String.LabelDownloadStarted, ToastLength.Long).Show();
                                                });
                                            }
                                            catch (System.Exception exception)
                                            {
                                                Logger?.Error(exception);
                                            }
                                        });
                                        break;
                                    }
                                case Resource.Id.ActionCopy:
                                    {
                                        var clipboard = (Android.Content.ClipboardManager)Context.GetSystemService(Context.ClipboardService);
                                        clipboard.PrimaryClip = ClipData.NewPlainText(GetString(Resource.String.LabelClipboardForMessage), bundle.MediaUrl);
                                        break;
                                    }
                                case Resource.Id.ActionForward:
                                    {
                                        Task.Run(async () =>
                                        {
                                            try
                                            {
                                                var result = await Main.Client.CanForwardFile(bundle.MediaUrl);
                                                if (!result)
                                                {
                                                    Activity?.RunOnUiThread(() =>
                                                    {
                                                        Snackbar.Make(R.ReloadableTable, Resource.String.MessageForwardFailedPleaseTryAgainLaterHint, Snackbar.LengthLong).Show();
                                                    });

                                                    return;
                                                }
                                                
                                                // A bundle forward sends one Media entry with a
                                                // relative URL, keeps the media type, and sets Width
                                                // to WHRatio times 100 against a height of 100.
                                                // Example: a ratio of 0.75 gives 75 by 100.
                                                var pendingMessage = JsonConvert.SerializeObject(new MessageMediaBundle
                                                {
                                                    Media = new List<Media>()
                                                    {
                                                        new Media()
                                                        {
                                                            // Always use relative path here
                                                            Url = bundle.MediaUrl.Replace(Main.Client.UserMediaFileStorage, string.Empty, StringComparison.OrdinalIgnoreCase),
                                                            Width = (int)(bundle.WHRatio * 100),
                                                            Height = 100,
                                                            Type = bundle.Type,
                                                        }
                                                    }
                                                });

                                                Activity?.RunOnUiThread(() =>
                                                {
                                                    var chatActivity = Activity as Activities.Chat;
                                                    chatActivity?.ForwardMessage(pendingMessage, CompositedMessageType.MediaBundle);
                                                });
                                            }
                                            catch (ChatClientException exception)
                                            {
                                                Activity?.RunOnUiThread(() =>
                                                {
                                                    Snackbar.Make(R.ReloadableTable, exception.Message, Snackbar.LengthLong).Show();
                                                });
                                            }
                                            catch (System.Exception exception)
                                            {
                                                Logger?.Error(exception);
                                                Activity?.RunOnUiThread(() =>
                                                {
                                                    Snackbar.Make(R.ReloadableTable, Resource.String.LabelErrorOccurredHint, Snackbar.LengthLong).Show();
                                                });
                                            }
                                        });

                                        break;
                                    }
                                case Resource.Id.ActionRecall:
                                    {
                                        Task.Run(() =>
                                        {
                                            TakeBackMessage(bundle);
                                        });
                                        break;
                                    }
                            }
                        };
                        break;
                    }
                case FileBundleMessage bundle:
                    {
                        if (bundle.Status == MessageStatus.Sent || bundle.Status == MessageStatus.Sending) break;

                        popup.MenuInflater.Inflate(Resource.Menu.MediaMessageBallonOperations, popup.Menu);
                        if (!(bundle.SenderId == Main.Client.Uid || Main.Client.IsUserAdmin(conversationId, Main.Client.Uid)) || DateTime.Now - bundle.Time > TimeSpan.FromDays(3))
                        {
                            popup.Menu.FindItem(Resource.Id.ActionRecall).SetVisible(false);
                        }
                        // Copy and Share are hidden for file bundles. Of the items left, only
                        // Forward and Recall have handlers here.
                        popup.Menu.FindItem(Resource.Id.ActionCopy).SetVisible(false);
                        popup.Menu.FindItem(Resource.Id.ActionShare).SetVisible(false);

                        popup.MenuItemClick += (o, e) =>
                        {
                            switch (e.Item.ItemId)
                            {
                                case Resource.Id.ActionForward:
                                    {
                                        Task.Run(async () =>
                                        {
                                            try
                                            {
                                                var result = await Main.Client.CanForwardFile(bundle.Url);
                                                if (!result)
                                                {
                                                    Activity?.RunOnUiThread(() =>
                                                    {
                                                        Snackbar.Make(R.ReloadableTable, Resource.String.MessageForwardFailedPleaseTryAgainLaterHint, Snackbar.LengthLong).Show();
                                                    });

                                                    return;
                                                }
                                                
                                                var pendingMessage = JsonConvert.SerializeObject(new MessageFileBundle
                                                {
                                                    Files = new List<UserFile>()
                                                    {
                                                        new UserFile()
                                                        {
                                                            // Only the name has the file storage prefix removed.
                                                            // The URL and the extension are forwarded as they
                                                            // are.
                                                            Name = bundle.Name.Replace(Main.Client.UserFileStorage, string.Empty, StringComparison.OrdinalIgnoreCase),
                                                            Url = bundle.Url,
                                                            Ext = bundle.Extension,
                                                        }
                                                    }
                                                });

                                                Activity?.RunOnUiThread(() =>
                                                {
                                                    var chatActivity = Activity as Activities.Chat;
                                                    chatActivity?.ForwardMessage(pendingMessage, CompositedMessageType.FileBundle);
                                                });
                                            }
                                            catch (ChatClientException exception)
                                            {
                                                Activity?.RunOnUiThread(() =>
                                                {
                                                    Snackbar.Make(R.ReloadableTable, exception.Message, Snackbar.LengthLong).Show();
                                                });
                                            }
                                            catch (System.Exception exception)
                                            {
                                                Logger?.Error(exception);
                                                Activity?.RunOnUiThread(() =>
                                                {
                                                    Snackbar.Make(R.ReloadableTable, Resource.String.LabelErrorOccurredHint, Snackbar.LengthLong).Show();
                                                });
                                            }
                                        });

                                        break;
                                    }
                                case Resource.Id.ActionRecall:
                                    {
                                        Task.Run(() =>
                                        {
                                            TakeBackMessage(bundle);
                                        });
                                        break;
                                    }
                            }
                        };
                        break;
                    }
                case VoicemailMessage voicemail:
                    {
                        if (voicemail.Status == MessageStatus.Sent || voicemail.Status == MessageStatus.Sending) break;

                        popup.MenuInflater.Inflate(Resource.Menu.MediaMessageBallonOperations, popup.Menu);
                        if (!(voicemail.SenderId == Main.Client.Uid || Main.Client.IsUserAdmin(conversationId, Main.Client.Uid)) || DateTime.Now - voicemail.Time > TimeSpan.FromDays(3))
                        {
                            popup.Menu.FindItem(Resource.Id.ActionRecall).SetVisible(false);
                        }
                        popup.Menu.FindItem(Resource.Id.ActionCopy).SetVisible(false);
                        popup.Menu.FindItem(Resource.Id.ActionShare).SetVisible(false);

                        popup.MenuItemClick += (o, e) =>
                        {
                            switch (e.Item.ItemId)
                            {
                                case Resource.Id.ActionForward:
                                    {
                                        Task.Run(async () =>
                                        {
                                            try
                                            {
                                                var result = await Main.Client.CanForwardFile(voicemail.URL);
                                                if (!result)
                                                {
                                                    Activity?.RunOnUiThread(() =>
                                                    {
                                                        Snackbar.Make(R.ReloadableTable, Resource.String.MessageForwardFailedPleaseTryAgainLaterHint, Snackbar.LengthLong).Show();
                                                    });

                                                    return;
                                                }
                                                
                                                // A voice message is forwarded by its URL with the
                                                // file storage prefix removed and its length in
                                                // seconds.
                                                var pendingMessage = JsonConvert.SerializeObject(new MessageVoice
                                                {
                                                    Url = voicemail.URL.Replace(Main.Client.UserFileStorage, string.Empty, StringComparison.OrdinalIgnoreCase),
                                                    Seconds = voicemail.Length,
                                                });

                                                Activity?.RunOnUiThread(() =>
                                                {
                                                    var chatActivity = Activity as Activities.Chat;
                                                    chatActivity?.ForwardMessage(pendingMessage, CompositedMessageType.Audio);
                                                });
                                            }
                                            catch (ChatClientException exception)
                                            {
                                                Activity?.RunOnUiThread(() =>
                                                {
                                                    Snackbar.Make(R.ReloadableTable, exception.Message, Snackbar.LengthLong).Show();
                                                });
                                            }
                                            catch (System.Exception exception)
                                            {
                                                Logger?.Error(exception);
                                                Activity?.RunOnUiThread(() =>
                                                {
                                                    Snackbar.Make(R.ReloadableTable, Resource.String.LabelErrorOccurredHint, Snackbar.LengthLong).Show();
                                                });
                                            }
                                        });

                                        break;
                                    }
                                case Resource.Id.ActionRecall:
                                    {
                                        Task.Run(() =>
                                        {
                                            TakeBackMessage(voicemail);
                                        });
                                        break;
                                    }
                            }
                        };
                        break;
                    }
                case WebsitePreview preview:
                    {
                        if (preview.Status == MessageStatus.Sent || preview.Status == MessageStatus.Sending) break;

                        // Website previews use the text menu but hide Copy and Share. Forward
                        // builds the preview message in place from the title, address and icon,
                        // with no forward check on the client.
                        popup.MenuInflater.Inflate(Resource.Menu.MessageBallonOperations, popup.Menu);
                        if (!(preview.SenderId == Main.Client.Uid || Main.Client.IsUserAdmin(conversationId, Main.Client.Uid)) || DateTime.Now - preview.Time > TimeSpan.FromDays(3))
                        {
                            popup.Menu.FindItem(Resource.Id.ActionRecall).SetVisible(false);
                        }
                        popup.Menu.FindItem(Resource.Id.ActionCopy).SetVisible(false);
                        popup.Menu.FindItem(Resource.Id.ActionShare).SetVisible(false);

                        popup.MenuItemClick += (o, e) =>
                        {
                            switch (e.Item.ItemId)
                            {
                                case Resource.Id.ActionForward:
                                    {
                                        if (!(Activity is Activities.Chat chatActivity)) break;
                                        chatActivity.ForwardMessage(JsonConvert.SerializeObject(new WebsitePreviewMessage
                                        {
                                            Title = preview.Title,
                                            Website = preview.Website,
                                            Favicon = preview.Icon,
                                        }), CompositedMessageType.WebsitePreview);
                                        break;
                                    }
                                case Resource.Id.ActionRecall:
                                    {
                                        Task.Run(() =>
                                        {
                                            TakeBackMessage(preview);
                                        });
                                        break;
                                    }
                            }
                        };
                        break;
                    }
            }

            // An empty menu means no case inflated one, as with Sent or Sending rows or item types
            // not handled above, and then nothing is shown.
            if (popup.Menu.Size() == 0) return;

            // MenuPopupHelper shows the popup's menu anchored to the pressed view, with icons
            // forced on.
            var helper = new Android.Support.V7.View.Menu.MenuPopupHelper(Context, (Android.Support.V7.View.Menu.MenuBuilder) popup.Menu, view);
            helper.SetForceShowIcon(true);
            helper.Show();
        }
        
        /// <summary>
        /// Long-pressing an avatar in a group chat adds that sender as a mention through the Chat
        /// activity. Other conversation types, own messages, sender ids at or below 99999 and
        /// non-Chat hosts are skipped.
        /// </summary>
        void OnProfileIconLongClicked(object sender, MessageLongClickEventArgs e)
        {
            if (conversationType != UidType.GroupChat) return;

            if (!(e.Message is AbstractMessageItem message)) return;
            if (message.SenderId == Main.Client.Uid || message.SenderId <= 99999) return;

            if (!(Activity is Activities.Chat chatActivity)) return;
            chatActivity.MentionUsers(message.SenderId);
        }

        /// <summary>
        /// Static, so one logger serves every instance of this fragment; the handlers call it
        /// through ?. .
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        
        public void NoMoreLoad(int newItemsSize)
        {
            
        }

        /// <summary>
        /// Called by the adapter's endless scroll to load the next older page, of up to 30
        /// messages, on the thread pool. If the filtered page is empty, older history is fetched
        /// from the server with errors ignored, and the store is read again in the same way. The
        /// count and the oldest timestamp move forward before the rows reach the adapter on the UI
        /// thread.
        /// </summary>
        public void OnLoadMore(int lastPosition, int currentPage)
        {
            Task.Run(async () =>
            {
                // A row stored before the screen has counted it would come back here: a page keeps
                // only what is older than the oldest loaded.
                var messages = Main.Client.GetSessionMessages(conversationId, conversationType, messagesCount, 30).FindAll(x => x.TimeStamp < lastMessageTimestamp);
                if (messages.Count == 0)
                {
                    try
                    {
                        if (conversationType == UidType.GroupChat)
                            await Main.Client.RefreshGroupChatHistory(conversationId, DateTime.FromFileTimeUtc(lastMessageTimestamp - 1)).ConfigureAwait(false);
                        else await Main.Client.RefreshPeerChatHistory(conversationId, conversationType, DateTime.FromFileTimeUtc(lastMessageTimestamp - 1)).ConfigureAwait(false);
                    }
                    catch { }
                    messages = Main.Client.GetSessionMessages(conversationId, conversationType, messagesCount, 30).FindAll(x => x.TimeStamp < lastMessageTimestamp);
                }

                // Example: with 60 loaded, a page of 12 makes messagesCount 72 and sets
                // lastMessageTimestamp to the 12th entry's time. An empty page changes neither
                // value.
                messagesCount += messages.Count;
                lastMessageTimestamp = messages.LastOrDefault()?.TimeStamp ?? lastMessageTimestamp;
                refreshAction.Post(() =>
                {
                    Activity?.RunOnUiThread(OnLoadMoreComplete);
                    void OnLoadMoreComplete()
                    {
                        R.ReloadableRefresher.Refreshing = false;
                        R.ScrollDownButton.Visibility = ViewStates.Gone;
                        // The spinner and the scroll-down button are reset before the page goes to
                        // OnLoadMoreComplete. An empty page is passed on as an empty list.
                        adapter.OnLoadMoreComplete(messages.AddTimestamps().Select(MessageProjector).ToList());
                    }
                });
            });
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            // Returning from the gallery rebinds every row, whatever the result code. Other
            // request codes go to the base class.
            if (requestCode == MediaViewerCallback) 
            {
                adapter.NotifyItemRangeChanged(0, adapter.ItemCount);
                return;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}

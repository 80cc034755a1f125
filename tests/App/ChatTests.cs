/*
 * Chat tests start with ann signed in and bob as a friend, through AnnAndBob, where bob has his
 * own ViewModelClient. Bob's messages are posted from his client by Send and SendFile, and what
 * the Chat screen lists is read from its FlexibleAdapter. Rows keeps the adapter's message items,
 * and Holder maps one of those items back to its view holder, so a bubble or text can be clicked.
 * Send returns only once the sender's own copy has left the Sending status, so the messages that
 * follow reach the server in order. Files sent are copies of the launcher icon placed in the
 * host's files folder under the given name.
 */
namespace Bellanex.Tests.App
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Widget;
    using Bellanex.ChatClient;
    using Bellanex.ChatClient.VM;
    using Bellanex.Client.AndroidClient;
    using Bellanex.Client.AndroidClient.Activities;
    using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
    using Bellanex.Client.AndroidClient.Fragments;
    using Bellanex.Client.AndroidClient.Utilities;
    using Bellanex.Interfaces;
    using Bellanex.Tests.Server;
    using DavideSteduto.FlexibleAdapter;
    using Newtonsoft.Json;
    using Xunit;
    using static Bellanex.Tests.App.Screens;
    using UserInfo = Bellanex.Client.AndroidClient.Activities.UserInfo;

    /// <summary>
    /// Chat with a friend (his own client), from the app's start against the server replacement:
    /// messages received and sent, their bubbles and menu, the file search, the conversation
    /// list's badge of a muted conversation and the text editor.
    /// </summary>
    [Collection("ViewModelClient")]
    public class ChatTests
    {
        /// <summary>
        /// The chat's message list; SearchInMessages' result list has the same ReloadableTable id.
        /// </summary>
        static RecyclerView List(Chat chat) => chat.FindViewById<RecyclerView>(Resource.Id.ReloadableTable);

        /// <summary>The messages the open chat lists, newest first.</summary>
        static List<AbstractMessageItem> Rows(Chat chat) => ((FlexibleAdapter)List(chat).GetAdapter()).CurrentItems.OfType<AbstractMessageItem>().ToList();

        /// <summary>
        /// The position is the item's index in the adapter's current items, so the same object
        /// taken from Rows must be passed; the cast throws if the holder there is of another type.
        /// </summary>
        static T Holder<T>(Chat chat, AbstractMessageItem row) where T : RecyclerView.ViewHolder =>
            (T)List(chat).FindViewHolderForAdapterPosition(((FlexibleAdapter)List(chat).GetAdapter()).CurrentItems.IndexOf(row));

        /// <summary>Sent by the client as Chat sends it (a file by its local path), once the server has echoed it.</summary>
        static void Send(RunningApp app, ViewModelClient from, ViewModelClient to, string content, CompositedMessageType type = CompositedMessageType.PlainText)
        {
            // PreparePostMessage gives the message a ClientTrackID, which is how the wait below
            // picks out this message among the session's others.
            var sent = from.PreparePostMessage(content, to.Uid, UidType.User, type);
            from.PostMessageAsync(sent);
            // Waits on the sender's own session list until that ClientTrackID shows with a status
            // other than Sending.
            Assert.True(app.Host.RunUntil(() => from.GetSessionMessages(to.Uid, UidType.User).Any(x => x.ClientTrackID == sent.ClientTrackID && x.Status != (int)MessageStatus.Sending), Wait));
        }

        /// <summary>A file of the test's own (the launcher icon's bytes) in the app's files folder.</summary>
        static string NewFile(RunningApp app, string name)
        {
            var path = Path.Combine(app.Host.FilesDirectory, name);
            // File.Copy without overwrite throws if the target exists, so each name can be used
            // only once in one app's files folder.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "mipmap-mdpi", "ic_launcher.png"), path);
            return path;
        }

        /// <summary>
        /// One UserFile per message: for "minutes.txt" the Name is "minutes", the Ext ".txt" and
        /// the Url the local copy's path; its JSON goes out as a FileBundle message.
        /// </summary>
        static void SendFile(RunningApp app, ViewModelClient from, ViewModelClient to, string name) =>
            Send(app, from, to, JsonConvert.SerializeObject(new MessageFileBundle { Files = new List<UserFile> { new UserFile { Name = Path.GetFileNameWithoutExtension(name), Ext = Path.GetExtension(name), Url = NewFile(app, name) } } }),
                CompositedMessageType.FileBundle);

        [Fact]
        public void Received_messages_show_once_their_picture_and_file_open_and_scrolling_to_them_marks_them_read()
        {
            using var app = new RunningApp();
            var (dashboard, bob) = AnnAndBob(app);
            var chat = OpenChat(app, dashboard, bob);
            Send(app, bob, Main.Client, "one");
            Send(app, bob, Main.Client, "two");
            // A 1 by 1 picture whose MediaUrl is a local file, sent as an Images message.
            Send(app, bob, Main.Client, JsonConvert.SerializeObject(new MessageImage { Type = 1, Width = 1, Height = 1, MediaUrl = NewFile(app, "photo.png") }), CompositedMessageType.Images);
            SendFile(app, bob, Main.Client, "minutes.txt");

            // Each message stored (bob's four after his friend request's greeting; not the notices) is listed once.
            Assert.True(app.Host.RunUntil(() => Rows(chat).OfType<MediaMessage>().Any() && Rows(chat).OfType<FileBundleMessage>().Any() && Rows(chat).Select(x => x.ServerId).OrderBy(x => x)
                .SequenceEqual(Main.Client.GetSessionMessages(bob.Uid, UidType.User).Where(x => x.Type == (int)MessageType.InstantTextMessage).Select(x => x.InstanceReceiveTime).OrderBy(x => x)), Wait));
            // Distinct and ordering reduce the check to which texts appear; string order happens
            // to give hello, one, two.
            Assert.Equal(new[] { "hello", "one", "two" }, Rows(chat).OfType<PlainMessage>().Select(x => x.Body.ToString()).Distinct().OrderBy(x => x));
            // Tapping the picture's bubble opens MediaGallery, and back returns to the same Chat
            // before the file bubble is tapped.
            Holder<MediaMessageHolder>(chat, Rows(chat).OfType<MediaMessage>().First()).MessageBubble.PerformClick();
            app.WaitForScreen<MediaGallery>().OnBackPressed();
            app.WaitForScreen<Chat>();
            // A file bundle's bubble opens FileExplorer instead.
            Holder<FileBundleHolder>(chat, Rows(chat).OfType<FileBundleMessage>().First()).MessageBubble.PerformClick();
            app.WaitForScreen<FileExplorer>().OnBackPressed();
            app.WaitForScreen<Chat>();

            // All but the greeting came in unread.
            var unread = Rows(chat).Where(x => x.Status == MessageStatus.Unread).Select(x => x.ServerId).ToList();
            // Every row except one, the greeting, must be unread.
            Assert.Equal(Rows(chat).Count - 1, unread.Count);
            // The list is newest first, so position 0 brings the newest rows into view; each
            // unread id must then be marked read on the server for ann.
            List(chat).SmoothScrollToPosition(0);
            Assert.True(app.Host.RunUntil(() => unread.All(id => app.Live.Server.HasRead(Main.Client.Uid, id)), Wait));
        }

        [Fact]
        public void A_sent_message_shows_once_and_its_long_press_menu_offers_copy_forward_share_and_recall()
        {
            using var app = new RunningApp();
            var (dashboard, bob) = AnnAndBob(app);
            var chat = OpenChat(app, dashboard, bob);
            // Typed and sent through the chat's own editor and send button, not through Send.
            Enter(chat, Resource.Id.ReplyEditor, "hi bob");
            Click(chat, Resource.Id.ReplySend);

            // The stored copy (the echo's) takes the pending row's place, once.
            Assert.True(app.Host.RunUntil(() => Rows(chat).OfType<PlainMessage>().Any(x => x.Body.ToString() == "hi bob" && x.Status == MessageStatus.Read), Wait));
            // Waits until bob's client has received it, so the row count below is taken after the
            // echo.
            Assert.True(app.Host.RunUntil(() => bob.GetSessionMessages(Main.Client.Uid, UidType.User).Any(m => m.Content == "hi bob"), Wait));
            var sent = Assert.Single(Rows(chat).OfType<PlainMessage>(), x => x.Body.ToString() == "hi bob");
            // Two rows: the friend request's greeting and the sent message, with no pending
            // duplicate left.
            Assert.Equal(2, Rows(chat).Count);

            // The long press shows a popup menu, which AndroidHost records in PopupMenus; the last
            // one is the menu just opened.
            Holder<PlainMessageHolder>(chat, sent).Message.PerformLongClick();
            var menu = AndroidHost.PopupMenus.Last().Menu;
            // Only visible items, in menu order, so hidden actions do not count.
            var items = Enumerable.Range(0, menu.Size()).Select(menu.GetItem).Where(x => x.IsVisible).Select(x => x.ItemId);
            Assert.Equal(new[] { Resource.Id.ActionCopy, Resource.Id.ActionForward, Resource.Id.ActionShare, Resource.Id.ActionRecall }, items);
            // The share item's provider must carry the message text as the intent's ExtraText.
            var share = (ShareActionProvider)menu.FindItem(Resource.Id.ActionShare).ActionProvider;
            Assert.Equal("hi bob", share.ShareIntent.GetStringExtra(Intent.ExtraText));
        }

        [Fact]
        public void The_chats_file_search_filters_its_files_by_name()
        {
            using var app = new RunningApp();
            var (dashboard, bob) = AnnAndBob(app);
            // Both files are sent before the chat opens, and the wait below makes sure ann's
            // client has stored both of them.
            SendFile(app, bob, Main.Client, "minutes.txt");
            SendFile(app, bob, Main.Client, "budget.png");
            LiveServer.WaitFor(() => Main.Client.GetSessionMessages(bob.Uid, UidType.User).Count(m => m.CompositedContent == (byte)CompositedMessageType.FileBundle) == 2);
            var chat = OpenChat(app, dashboard, bob);
            // The chat's search menu item opens SearchInMessages.
            Choose(chat, Resource.Id.chat_search);

            var search = app.WaitForScreen<SearchInMessages>();
            ((SearchView)MenuItem(search, Resource.Id.ssmsg_menu_Search).ActionView).SetQuery("MIN", false);

            // "MIN" in capitals must match "minutes" and leave out "budget"; the result is
            // compared by the name without its extension.
            var files = search.FindViewById<RecyclerView>(Resource.Id.ReloadableTable);
            Assert.True(app.Host.RunUntil(() => ((FlexibleAdapter)files.GetAdapter()).CurrentItems.OfType<SearchResultFile>().Select(x => x.Name).SequenceEqual(new[] { "minutes" }), Wait));
        }

        [Fact]
        public void A_muted_conversations_badge_is_shown_greyed_in_the_conversation_list()
        {
            using var app = new RunningApp();
            var (dashboard, bob) = AnnAndBob(app);
            // An unmuted conversation's new message gives the row a red badge.
            Send(app, bob, Main.Client, "are you there?");
            var list = dashboard.SupportFragmentManager.Fragments.OfType<DashboardChats>().Single();
            // Finds the row through the parent of the view showing the text; it is null while no
            // such text is found, so RunUntil keeps polling.
            Color? Badge() => (((View)FindText(list.View, "are you there?")?.Parent)?.FindViewById(Resource.Id.home_badge).Background as ColorDrawable)?.Color;
            Assert.True(app.Host.RunUntil(() => Badge() == dashboard.ColorFromResource(Resource.Color.red), Wait));

            // UserInfo for bob opens by its ExtraUserId extra.
            dashboard.StartActivity(new Intent(dashboard, typeof(UserInfo)).PutExtra(UserInfo.ExtraUserId, bob.Uid));
            // The switch on bob's page mutes the conversation, and the test waits for the client's
            // preferences to say so.
            app.WaitForScreen<UserInfo>().FindViewById<SwitchCompat>(Resource.Id.SwitchWidget).PerformClick();
            Assert.True(app.Host.RunUntil(() => Main.Client.GetSessionPreferences(UidType.User, bob.Uid)?.IsMuted == true, Wait));
            // Goes back from whatever screen is current, which is UserInfo here.
            app.Host.Current.OnBackPressed();

            // Once the Dashboard is current again, the same row's badge must take the disabled
            // colour.
            Assert.True(app.Host.RunUntil(() => app.Host.Current == dashboard && Badge() == dashboard.ColorFromResource(Resource.Color.disabled), Wait));
        }

        [Fact]
        public void The_text_editor_opens_from_the_attachment_menu_with_the_typed_text_and_gives_the_edited_text_back()
        {
            using var app = new RunningApp();
            var (dashboard, bob) = AnnAndBob(app);
            var chat = OpenChat(app, dashboard, bob);
            var reply = chat.FindViewById<EditText>(Resource.Id.ReplyEditor);
            // Set straight on the reply editor, so the editor screen must be seeded from it.
            reply.Text = "first draft";

            Click(chat, Resource.Id.ReplyAttachment);
            // The attachment button's popup offers the rich text item, which opens TextEditor.
            AndroidHost.PopupMenus.Last().PerformItemClick(Resource.Id.rich_text);
            var editor = app.WaitForScreen<TextEditor>();
            Assert.Equal("first draft", editor.EditBlock.Text);
            editor.EditBlock.Text = "second draft";
            // Confirming closes the editor and must put the edited text back into the chat's reply
            // editor.
            Choose(editor, Resource.Id.action_confirm);

            Assert.True(app.Host.RunUntil(() => app.Host.Current == chat, Wait));
            Assert.Equal("second draft", reply.Text);
        }
    }
}

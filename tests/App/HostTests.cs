/*
 * These tests cover what the app leaves to the test host, AndroidHost and RunningApp, using the
 * app's own screens. That means activities stacking and coming back, the Dashboard's fragments
 * reloading, dialogs and popup menus recorded and printed to app.Printed, and notifications posted
 * through a NotificationManager. DashboardWithMessage registers a user, stores the login, starts
 * the app, makes a friend and waits until that friend's message text shows on the DashboardChats
 * page. Page finds the one fragment of a type, and BadgeShown reads the badge visibility of the
 * row holding a preview. Main.Client is shared through the ViewModelClient collection, so these
 * tests never run in parallel with the other classes in it.
 */
namespace Bellanex.Tests.App
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using global::AccessPoint.API.Models;
    using Android.App;
    using Android.Content;
    using Android.Views;
    using Bellanex.ChatClient;
    using Bellanex.ChatClient.VM;
    using Bellanex.Client.AndroidClient;
    using Bellanex.Client.AndroidClient.Activities;
    using Bellanex.Client.AndroidClient.Fragments;
    using Bellanex.Client.AndroidClient.Notifications;
    using Bellanex.Interfaces;
    using Bellanex.Tests.Server;
    using Xunit;
    using static Bellanex.Tests.App.Screens;
    using AlertDialog = Android.Support.V7.App.AlertDialog;

    /// <summary>
    /// What the app leaves to its host, through the example's host against the server replacement:
    /// the main thread, the fragments' lifecycle and results, the dialogs and popup menus shown, the
    /// content frame and the notifications posted.
    /// </summary>
    [Collection("ViewModelClient")]
    public class HostTests
    {
        /// <summary>Whether the conversation row that shows the preview shows its unread badge.</summary>
        static bool BadgeShown(Dashboard dashboard, string preview) =>
            ((View)FindText(Page<DashboardChats>(dashboard).View, preview).Parent).FindViewById(Resource.Id.home_badge).Visibility == ViewStates.Visible;

        /// <summary>
        /// Single throws if no fragment of the type, or more than one, is attached.
        /// </summary>
        static T Page<T>(Dashboard dashboard) where T : Android.Support.V4.App.Fragment => dashboard.SupportFragmentManager.Fragments.OfType<T>().Single();

        /// <summary>The app signed in as a new user, on its Dashboard, with a friend who has sent it the text.</summary>
        static (Dashboard, ViewModelClient) DashboardWithMessage(RunningApp app, string name, string friendName, string text)
        {
            // The password is "pw-" plus the name, for example "pw-kim".
            app.Live.Register(name, "pw-" + name, LiveServer.NewMobile());
            app.StoreLogin(name, "pw-" + name);
            var friend = app.Live.User(friendName);
            app.Host.Start();
            var dashboard = app.WaitForScreen<Dashboard>();
            // The friendship is made once the Dashboard shows, so the message's row must be added
            // to a live page.
            app.Live.MakeFriends(Main.Client, friendName, friend);
            friend.PostMessageAsync(friend.PreparePostMessage(text, Main.Client.Uid, UidType.User));
            // Returns only after the text is listed, so callers start with the row in place.
            Assert.True(app.Host.RunUntil(() => FindText(Page<DashboardChats>(dashboard).View, text) != null, Wait));
            return (dashboard, friend);
        }

        [Fact]
        public void Chat_opens_with_its_messages_listed()
        {
            using var app = new RunningApp();
            var (dashboard, _) = DashboardWithMessage(app, "kim", "lee", "hi kim");

            // Pressing the preview text opens that conversation's Chat.
            Press(app, Page<DashboardChats>(dashboard).View, "hi kim");
            var chat = app.WaitForScreen<Chat>();

            Assert.True(app.Host.RunUntil(() => FindText(chat.Window.DecorView, "hi kim") != null, Wait));
        }

        [Fact]
        public void The_dashboards_conversation_and_contact_pages_reload_when_it_comes_back()
        {
            using var app = new RunningApp();
            var (dashboard, friend) = DashboardWithMessage(app, "max", "nat", "hi max");
            // The message is still unread here, so the badge shows before the Dashboard is
            // covered.
            Assert.True(BadgeShown(dashboard, "hi max"));
            dashboard.StartActivity(new Intent(dashboard, typeof(About)));
            var about = app.WaitForScreen<About>();

            // Changed while the Dashboard is covered, with no event: read, as Announcements clears
            // its own row, and renamed in the cache.
            var item = Main.Client.MyHomePage.GetHomePageItems().Single(x => x.TypedID == friend.Uid);
            Main.Client.MyHomePage.ClearHomePageItemScore(item.TypedID, (HomeItemType)item.Type);
            var cached = Main.Client.GetUserInfoFromLocalCache(friend.Uid);
            cached.OriginalDisplayName = "Nat N.";
            // The renamed entry goes back into the client's cache, where the contacts page must
            // read it on return.
            Main.Client.UpdateUserCache(cached);
            // On return, both pages must reload: the badge hides and the contacts page shows the
            // new name.
            about.OnBackPressed();

            Assert.True(app.Host.RunUntil(() => app.Host.Current == dashboard && !BadgeShown(dashboard, "hi max")
                && FindText(Page<DashboardContacts>(dashboard).View, "Nat N.") != null, Wait));
        }

        [Fact]
        public void Logging_out_asks_in_a_printed_dialog_and_its_yes_returns_to_AccountLogin()
        {
            using var app = new RunningApp();
            app.Live.Register("oda", "pw-oda", LiveServer.NewMobile());
            app.StoreLogin("oda", "pw-oda");
            app.Host.Start();
            var dashboard = app.WaitForScreen<Dashboard>();

            // The logout row is on the DashboardMe page.
            Press(app, Page<DashboardMe>(dashboard).View, dashboard.GetString(Resource.String.general_message_logout));
            var dialog = Assert.IsType<AlertDialog>(AndroidHost.Dialogs.Last());
            // A printed dialog shows as a "== AlertDialog (title)" line and a "[Positive]" line
            // with the button's quoted text.
            Assert.Contains($"== AlertDialog ({dashboard.GetString(Resource.String.general_title_logout)})", app.Printed.ToString());
            Assert.Contains($"[Positive] \"{dashboard.GetString(Resource.String.general_action_yes)}\"", app.Printed.ToString());
            dialog.PerformButton(DialogButtonType.Positive);
            var done = dashboard.GetString(Resource.String.general_message_logout_success);
            // A second dialog, with the success message, follows the confirmation, so the test
            // waits for it before pressing it.
            Assert.True(app.Host.RunUntil(() => AndroidHost.Dialogs.LastOrDefault() is AlertDialog shown && shown.Message == done, Wait));
            ((AlertDialog)AndroidHost.Dialogs.Last()).PerformButton(DialogButtonType.Positive);

            app.WaitForScreen<AccountLogin>();
            // After logout no login stays stored.
            Assert.False(Main.Client.IsLoginExist());
        }

        [Fact]
        public void The_avatar_picked_from_the_printed_popup_menu_is_uploaded_once_its_preview_is_done()
        {
            using var app = new RunningApp();
            app.Live.Register("pia", "pw-pia", LiveServer.NewMobile());
            app.StoreLogin("pia", "pw-pia");
            app.Host.Start();
            var dashboard = app.WaitForScreen<Dashboard>();
            // The WebApis calls below need the session key.
            LiveServer.WaitFor(() => Main.Client.SessionKey != null);
            var me = Page<DashboardMe>(dashboard);

            Press(app, me.View, dashboard.GetString(Resource.String.general_message_profile_picture));
            // A printed popup menu lists each item by its index and quoted title; index 1 is the
            // upload item clicked below.
            Assert.Contains("== PopupMenu", app.Printed.ToString());
            Assert.Contains($"1 \"{dashboard.GetString(Resource.String.general_action_upload_picture)}\"", app.Printed.ToString());
            var picked = Path.Combine(app.Host.FilesDirectory, "picked.png");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "mipmap-mdpi", "ic_launcher.png"), picked);
            // Set before the click, as the file the media picker hands back.
            Plugin.Media.CrossMedia.Picked = picked;
            AndroidHost.PopupMenus.Last().PerformItemClick(1);
            var preview = app.WaitForScreen<PreviewPhoto>();
            // Done on the preview starts the upload.
            Choose(preview, Resource.Id.done);

            string avatar = null;
            Assert.True(app.Host.RunUntil(() => (avatar = WebApis.GetMyUserInfo(Main.Client.Uid, Main.Client.SessionKey).AvatarUri) != null, Wait));
            using var http = new System.Net.Http.HttpClient();
            // The avatar downloaded from its uri must hold the picked file's bytes.
            Assert.Equal(File.ReadAllBytes(picked), http.GetByteArrayAsync(avatar).Result);

            // The take-photo item takes a photo into the same preview; it leaves the avatar as it is.
            app.WaitForScreen<Dashboard>();
            Press(app, me.View, dashboard.GetString(Resource.String.general_message_profile_picture));
            Plugin.Media.CrossMedia.Picked = picked;
            // Item 0 takes a photo into the same preview screen.
            AndroidHost.PopupMenus.Last().PerformItemClick(0);
            app.WaitForScreen<PreviewPhoto>();
            // The avatar is still the uploaded one while that preview stays open.
            Assert.Equal(avatar, WebApis.GetMyUserInfo(Main.Client.Uid, Main.Client.SessionKey).AvatarUri);
        }

        [Fact]
        public void Typing_an_at_sign_in_a_group_chat_lists_its_members()
        {
            using var app = new RunningApp();
            app.Live.Register("quin", "pw-quin", LiveServer.NewMobile());
            app.StoreLogin("quin", "pw-quin");
            var (rae, sol) = (app.Live.User("rae"), app.Live.User("sol"));
            app.Host.Start();
            var dashboard = app.WaitForScreen<Dashboard>();
            LiveServer.WaitFor(() => Main.Client.SessionKey != null);
            // Rae makes the group with quin and sol, so quin is a member who did not create it.
            var group = rae.CreateGeneralGroup("choir", new List<APICreateGroupChatItem>
            {
                new APICreateGroupChatItem { Uid = Main.Client.Uid, UidType = (byte)UidType.User },
                new APICreateGroupChatItem { Uid = sol.Uid, UidType = (byte)UidType.User },
            });
            // Three members: rae and both she added.
            Assert.True(app.Host.RunUntil(() => Main.Client.GetGroupMembersInfo(group.GID).Count == 3, Wait));

            // Chat opens straight from the Dashboard with the group's id and type.
            dashboard.StartActivity(new Intent(dashboard, typeof(Chat))
                .PutExtra(Chat.ExtraSessionId, group.GID).PutExtra(Chat.ExtraSessionType, (int)UidType.GroupChat));
            var chat = app.WaitForScreen<Chat>();
            // A lone "@" is enough to open SelectGroupMember.
            Enter(chat, Resource.Id.ReplyEditor, "@");

            var select = app.WaitForScreen<SelectGroupMember>();
            Assert.True(app.Host.RunUntil(() => FindText(select.Window.DecorView, "rae") != null && FindText(select.Window.DecorView, "sol") != null, Wait));
        }

        [Fact]
        public void A_pushed_messages_notification_is_posted_and_its_tap_opens_the_chat()
        {
            using var app = new RunningApp();
            // As on a new device: the app's setup makes its channels.
            var manager = (NotificationManager)new Context().GetSystemService(Context.NotificationService);
            // The channel is deleted first, so finding it afterwards shows the app's setup made
            // it.
            manager.DeleteNotificationChannel(NotificationHelpers.ChannelGeneral);
            var (dashboard, friend) = DashboardWithMessage(app, "tia", "uma", "hi tia");
            Assert.NotNull(manager.GetNotificationChannel(NotificationHelpers.ChannelGeneral));
            var info = new { Type = 0, SenderID = friend.Uid, SenderType = 0, ReceiverID = Main.Client.Uid, ReceiverType = 0 };
            // msg_info holds the sender and receiver ids, compressed with FileRoutes.Compress.
            var extra = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                ["msg_info"] = Bellanex.StubServer.FileRoutes.Compress(Newtonsoft.Json.JsonConvert.SerializeObject(info)),
            });

            // As the push SDK hands a message to the app's receiver.
            new JPushReceiver().OnMessage(dashboard.ApplicationContext, new JiGuang.JPush.Service.CustomMessage { Title = "uma", Message = "hi tia", Extra = extra });
            // The last posted notification is taken as the one this message made.
            var posted = manager.Posted.Values.Last();
            Assert.Equal((NotificationHelpers.ChannelGeneral, "uma", "hi tia"),
                (posted.ChannelId, posted.Extras.GetString(Notification.ExtraTitle), posted.Extras.GetString(Notification.ExtraText)));
            // Sending its content intent must open Chat for the friend.
            posted.ContentIntent.Send();

            var chat = app.WaitForScreen<Chat>();
            Assert.Equal(friend.Uid, chat.Intent.GetLongExtra(Chat.ExtraSessionId, -1));
        }
    }
}

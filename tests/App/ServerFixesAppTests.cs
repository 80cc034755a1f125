/*
 * Checks four server-backed flows through the app's views: an announcement posted in a group chat,
 * a bad app link, the support chat from the me page, and About's update check. Each test runs its
 * own RunningApp signed in as ann through LoggedIn. Results are read from the clients' stored
 * messages, from the host's recorded dialogs or from the shared Toast.Shown list. Taken marks a
 * message the server accepted, and waiting on it before the next step puts later checks after that
 * acceptance.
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
    using Android.Support.Design.Widget;
    using Android.Views;
    using Android.Widget;
    using Bellanex.AppLink;
    using Bellanex.Client.AndroidClient;
    using Bellanex.Client.AndroidClient.Activities;
    using Bellanex.Interfaces;
    using Bellanex.Tests.Server;
    using Xunit;
    using static Bellanex.Tests.App.Screens;
    using AlertDialog = Android.Support.V7.App.AlertDialog;

    /// <summary>
    /// Announcements, the support chat and the update check, from the app's start through its own
    /// views against the server replacement.
    /// </summary>
    [Collection("ViewModelClient")]
    public class ServerFixesAppTests
    {
        /// <summary>Sent and taken by the server (the echo replaced it): neither still sending nor refused.</summary>
        static bool Taken(Bellanex.ChatClient.VM.SQLiteChatMessage m) => m.Status != (int)MessageStatus.Sending && m.Status != (int)MessageStatus.Failed;

        [Fact]
        public void An_announcement_made_in_a_group_chat_arrives_once_at_each_member()
        {
            using var app = new RunningApp();
            var bob = app.Live.User("bob");
            var dashboard = LoggedIn(app);
            // ann's own client makes the group with bob, so its members are ann and bob.
            var group = Main.Client.CreateGeneralGroup("parents", new List<APICreateGroupChatItem> { new APICreateGroupChatItem { Uid = bob.Uid, UidType = (byte)UidType.User } });
            dashboard.StartActivity(new Intent(dashboard, typeof(Chat))
                .PutExtra(Chat.ExtraSessionId, group.GID).PutExtra(Chat.ExtraSessionType, (int)UidType.GroupChat));
            var chat = app.WaitForScreen<Chat>();

            // ReplyPostAnnouncement opens CreateAnnouncement. Its confirm action sends the title
            // and content and returns to Chat.
            Click(chat, Resource.Id.ReplyPostAnnouncement);
            var editor = app.WaitForScreen<CreateAnnouncement>();
            editor.FindViewById<TextInputLayout>(Resource.Id.AnnouncementTitle).EditText.Text = "Trip";
            editor.FindViewById<TextInputLayout>(Resource.Id.AnnouncementContent).EditText.Text = "Bring lunch";
            Choose(editor, Resource.Id.action_confirm);
            app.WaitForScreen<Chat>();

            // Once the server has taken the app's announcement message, a text sent after it reaches bob after it.
            bool IsAnnouncement(Bellanex.ChatClient.VM.SQLiteChatMessage m) => m.CompositedContent == (byte)CompositedMessageType.Zhihui;
            // An announcement is told apart by its Zhihui content kind.
            LiveServer.WaitFor(() => Main.Client.GetSessionMessages(group.GID, UidType.GroupChat).Any(m => IsAnnouncement(m) && Taken(m)));
            Enter(chat, Resource.Id.ReplyEditor, "see above");
            Click(chat, Resource.Id.ReplySend);
            LiveServer.WaitFor(() => bob.GetSessionMessages(group.GID, UidType.GroupChat).Any(m => m.Content == "see above"));

            // An announcement stored twice on either client fails Assert.Single.
            Assert.Single(bob.GetSessionMessages(group.GID, UidType.GroupChat), IsAnnouncement);
            Assert.Single(Main.Client.GetSessionMessages(group.GID, UidType.GroupChat), IsAnnouncement);
        }

        [Fact]
        public void A_bad_QR_link_opened_in_the_app_shows_the_clients_expired_link_message()
        {
            using var app = new RunningApp();
            LoggedIn(app);
            // The link is built under prefix g with a 20-character LinkID that nothing in this run
            // created.
            var link = AppLinkBuilder.Build(new AppLinkInfo { Prefix = "g", LinkID = "0123456789abcdef0123" }, true);

            // As Android hands a VIEW intent for the link to the activity whose filter takes it.
            app.Host.Application.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(link)).SetClass(app.Host.Application, typeof(AppLink)));

            // The host runs until the last recorded dialog is an AlertDialog whose message holds
            // the client's expired-link text.
            Assert.True(app.Host.RunUntil(() => AndroidHost.Dialogs.LastOrDefault() is AlertDialog error && error.Message.Contains("二维码已失效"), Wait));
        }

        [Fact]
        public void The_support_chat_from_the_me_page_takes_a_message()
        {
            using var app = new RunningApp();
            var dashboard = LoggedIn(app);

            // The support row is found through its resource string rather than a literal.
            Press(app, dashboard.Window.DecorView, dashboard.GetString(Resource.String.general_message_contact_support));
            var chat = app.WaitForScreen<Chat>();
            Enter(chat, Resource.Id.ReplyEditor, "I forgot my class code");
            Click(chat, Resource.Id.ReplySend);

            // The message counts as sent once it is in session 1000, as a user session, and Taken
            // says the server accepted it.
            LiveServer.WaitFor(() => Main.Client.GetSessionMessages(1000, UidType.User)
                .Any(m => m.Content == "I forgot my class code" && Taken(m)));
        }

        [Fact]
        public void Abouts_update_check_reads_the_given_description_and_says_when_there_is_no_newer_version()
        {
            // An empty temp file is handed to the server replacement as the update description.
            // The test rewrites it before each check, so each click reads the newest contents.
            var description = Path.GetTempFileName();
            try
            {
                // The using var ends with the try block, so the app is disposed before finally
                // deletes the file.
                using var app = new RunningApp(description);
                var dashboard = LoggedIn(app);
                Press(app, dashboard.Window.DecorView, dashboard.GetString(Resource.String.general_message_about));
                var about = app.WaitForScreen<About>();
                var none = about.GetString(Resource.String.settings_official_checkupdate_no_updates);
                // Toast.Shown is locked while counting, and counts are compared with the baseline
                // in before rather than with zero.
                int NoneShown() { lock (Toast.Shown) return Toast.Shown.Count(t => t == none); }
                var before = NoneShown();

                // A newer version is offered in a dialog with its release notes, not "none".
                File.WriteAllText(description, "{\"LatestVersion\":\"2.0\",\"LatestVersionCode\":2,\"ReleaseNotes\":[\"Class albums\"]}");
                Click(about, Resource.Id.CheckForUpdate);
                // The offer must name 2.0 in its title and carry the release note in its message.
                Assert.True(app.Host.RunUntil(() => AndroidHost.Dialogs.LastOrDefault() is AlertDialog offer && offer.Title.Contains("2.0") && offer.Message.Contains("Class albums"), Wait));
                // No "no updates" toast came with the offer.
                Assert.Equal(before, NoneShown());
                ((AlertDialog)AndroidHost.Dialogs.Last()).PerformButton(Android.Content.DialogButtonType.Neutral);

                // The installed version (code 1) is not newer than itself.
                File.WriteAllText(description, "{\"LatestVersion\":\"1.0\",\"LatestVersionCode\":1,\"ReleaseNotes\":[]}");
                // With the offer closed by its neutral button, a check at version code 1 must add
                // exactly one "no updates" toast.
                Click(about, Resource.Id.CheckForUpdate);
                Assert.True(app.Host.RunUntil(() => NoneShown() == before + 1, Wait));
            }
            finally { File.Delete(description); }
        }
    }
}

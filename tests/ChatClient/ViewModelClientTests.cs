/*
 * Drives ViewModelClient against FakeChatServer on a loopback port, with a TestPlatform that
 * supplies the data folder and the port. Most tests log in with Connect. Several then have the
 * server push frames or read the frames the client sends (Push, Sync, SyncResult, Post), and poll
 * with WaitFor until the client's messages, last timestamp or home-page badge match. The view
 * model is disposed in finally. One test checks the content-length limit with no server behind the
 * port, and the last reads the shipped connection.data through ClientConfig and round-trips it
 * through a temp file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bellanex.Chat.Common.Protocol;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using Newtonsoft.Json;
using Xunit;

namespace Bellanex.Tests.ChatClient
{
    /// <summary>
    /// The view model and its chat connection against a loopback peer. WebApis keeps its server
    /// address in static state, so every test class that logs a ViewModelClient in joins this
    /// collection and they run one after another.
    /// </summary>
    [Collection("ViewModelClient")]
    public class ViewModelClientTests
    {
        /// <summary>
        /// Me is the uid handed to FakeChatServer and the receiver of every TextFrom message. Peer
        /// is the other side of the conversation.
        /// </summary>
        const long Me = 100;
        const long Peer = 200;

        /// <summary>
        /// Sets InstanceReceiveTime and TimeStamp to the same irt. That value is what
        /// GetLastMessageTimestamp reports and what orders stored messages, so the tests can name a
        /// message by one number.
        /// </summary>
        static MessageForClient TextFrom(long sender, long irt, string text) => new MessageForClient
        {
            InstanceReceiveTime = irt,
            TimeStamp = irt,
            SenderID = sender,
            SenderType = (byte)UidType.User,
            ReceiverID = Me,
            ReceiverType = (byte)UidType.User,
            Type = ProtocolConstants.REQUEST_BODY_TYPE_TEXT,
            Content = Encoding.UTF8.GetBytes(text)
        };

        /// <summary>
        /// Polls every 50 ms. The condition is checked before the deadline is, so a condition
        /// already true passes at once. After the timeout the next failed check fails the test
        /// instead of looping forever.
        /// </summary>
        static void WaitFor(Func<bool> condition, int timeoutMs = 15000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < until, "condition not met in time");
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void A_refused_login_throws_LoginVerifyFailed_and_leaves_no_user_data()
        {
            using var server = new FakeChatServer(Me, refuseLogin: true);
            using var platform = new TestPlatform(server.Port);
            var vm = new ViewModelClient(platform);
            try
            {
                // The error kind travels in the exception's HResult as the ChatClientError value.
                var ex = Assert.Throws<ChatClientException>(() => vm.Connect("teacher", "wrong"));
                Assert.Equal((int)ChatClientError.LoginVerifyFailed, ex.HResult);
                Assert.False(vm._chatClient.IsSocketConnected());
                // A refused login must not create a per-user folder under UD.
                Assert.Empty(System.IO.Directory.GetDirectories(System.IO.Path.Combine(platform.GetRootFolder(), "UD")));
            }
            finally { vm.Dispose(); }
        }

        [Fact]
        public void A_stored_login_whose_database_cannot_be_opened_fails_the_start_instead_of_hanging()
        {
            using var server = new FakeChatServer(Me);
            using var platform = new TestPlatform(server.Port);
            var vm = new ViewModelClient(platform);
            // Stores a user-data folder name and a login, so the Connect() below with no arguments
            // starts from stored credentials.
            vm.SaveCurrentUserDataDirectory("stored");
            vm.SaveLogin("teacher", "pw", Me);
            // Overwrites the user's database file with plain text, so opening it fails.
            System.IO.File.WriteAllText(System.IO.Path.Combine(platform.GetRootFolder(), "UD", "stored", "vm.db"), "not a database");

            var start = Task.Run(() => vm.Connect());
            // Task.Wait with a timeout returns false without throwing when the task is still
            // running. So this assertion passes only if the start actually faults within 15
            // seconds, not if it hangs.
            Assert.ThrowsAny<Exception>(() => start.Wait(TimeSpan.FromSeconds(15)));
        }

        [Fact]
        public async Task A_batch_cut_short_is_completed_by_Sync_and_the_answer_closes_the_gap()
        {
            using var server = new FakeChatServer(Me);
            // Right after login the server pushes two messages but says it holds messages up to 5000.
            server.AfterLogin = () => server.SendAsync(ProtocolFrame.Push, new SyncResponseMessage
            {
                LowerBound = -1,
                UpperBound = 5000,
                Messages = new List<MessageForClient> { TextFrom(Peer, 1000, "one"), TextFrom(Peer, 2000, "two") }
            });
            using var platform = new TestPlatform(server.Port);
            var vm = new ViewModelClient(platform);
            try
            {
                vm.Connect("teacher", "secret");

                // Next returns a frame whose Cmd is null when none of that kind arrives in time,
                // which the NotNull check relies on.
                var sync = server.Next(ProtocolFrame.Sync);
                Assert.NotNull(sync.Cmd);
                var request = sync.Body.ToObject<SyncRequest>();
                // The client asks for the range from the newest message it holds (2000) up to the
                // bound the server announced (5000).
                Assert.Equal(2000, request.LowerBound);
                Assert.Equal(5000, request.UpperBound);
                // Until the gap is filled, the newest timestamp held is that of the second pushed
                // message.
                Assert.Equal(2000, vm.GetLastMessageTimestamp());

                await server.SendAsync(ProtocolFrame.SyncResult, new SyncResponseMessage
                {
                    LowerBound = 2000,
                    UpperBound = 5000,
                    Messages = new List<MessageForClient> { TextFrom(Peer, 5000, "three") }
                });

                WaitFor(() => vm.GetLastMessageTimestamp() == 5000);
                var stored = vm.GetSessionMessages(Peer, UidType.User);
                // Session messages come back newest first.
                Assert.Equal(new[] { "three", "two", "one" }, stored.Select(x => x.Content));
                // Each stored message points at the one before it, and the oldest gets -1. "three"
                // links to 2000 because the sync answer's LowerBound was 2000, which is contiguous
                // with what was held.
                Assert.Equal(new long[] { 2000, 1000, -1 }, stored.Select(x => x.PreviousMessage));
                // The gap is closed: nothing more is asked for.
                Assert.Null(server.Next(ProtocolFrame.Sync, 700).Cmd);
                // Score on the peer's home-page item counts the three received messages.
                Assert.Equal(1, vm.MyHomePage.GetHomePageItems().Count(x => x.TypedID == Peer && x.Type == (int)UidType.User && x.Score == 3));
            }
            finally { vm.Dispose(); }
        }

        [Fact]
        public async Task A_posted_message_leaves_Sending_when_the_server_echoes_it()
        {
            using var server = new FakeChatServer(Me);
            using var platform = new TestPlatform(server.Port);
            var vm = new ViewModelClient(platform);
            try
            {
                vm.Connect("teacher", "secret");
                long sentTrackId = 0;
                vm.MessageSent += (s, e) => sentTrackId = e.TrackingNumber;

                // 30000 characters is the longest content accepted.
                var text = new string('x', 30000);
                // The local copy is created in the Sending state before anything reaches the
                // server.
                var local = vm.PreparePostMessage(text, Peer);
                Assert.Equal((int)MessageStatus.Sending, local.Status);
                vm.PostMessageAsync(local);

                var post = server.Next(ProtocolFrame.Post).Body.ToObject<SendMessage>();
                // The ClientTrackID sent in the Post is what the server's echo must carry back.
                Assert.Equal(local.ClientTrackID, post.ClientTrackID);
                Assert.Equal(Peer, post.ReceiverID);
                Assert.Equal(text, Encoding.UTF8.GetString(post.Content));

                // The echo is a system notification whose SubType holds the client track id. This
                // is how the client matches it to the local copy.
                var echo = new SystemNotificationMessage { Type = (long)SystemNotificationType.MyMessageEcho, SubType = post.ClientTrackID, Prompt = text };
                await server.SendAsync(ProtocolFrame.Push, new SyncResponseMessage
                {
                    LowerBound = -1,
                    UpperBound = 7000,
                    Messages = new List<MessageForClient>
                    {
                        new MessageForClient
                        {
                            // Sent by Me to Peer, so it is my own message coming back with the
                            // server's receive time 7000.
                            InstanceReceiveTime = 7000, TimeStamp = 7000, SenderID = Me, SenderType = (byte)UidType.User,
                            ReceiverID = Peer, ReceiverType = (byte)UidType.User, Type = ProtocolConstants.REQUEST_BODY_TYPE_SYSTEM_NOTIFICATION,
                            Content = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(echo))
                        }
                    }
                });

                // MessageSent fires with the echoed track id once the local copy is confirmed.
                WaitFor(() => sentTrackId == local.ClientTrackID);
                var confirmed = vm.GetMessageByClientId(local.ClientTrackID);
                // The local row takes the server's receive time in place of its own.
                Assert.Equal(7000, confirmed.InstanceReceiveTime);
                Assert.NotEqual((int)MessageStatus.Sending, confirmed.Status);
                Assert.Equal(text, confirmed.Content);
                // Exactly one row, so the echo replaced the local copy instead of adding a second
                // one.
                Assert.Single(vm.GetSessionMessages(Peer, UidType.User));
            }
            finally { vm.Dispose(); }
        }

        [Fact]
        public async Task Reading_a_conversation_resets_its_badge_on_the_other_devices()
        {
            using var server = new FakeChatServer(Me);
            using var platform = new TestPlatform(server.Port);
            var vm = new ViewModelClient(platform);
            try
            {
                vm.Connect("teacher", "secret");
                // Single throws unless the peer has exactly one home-page item, so each call also
                // checks that no duplicate item appeared.
                int Score() => vm.MyHomePage.GetHomePageItems().Single(x => x.TypedID == Peer && x.Type == (int)UidType.User).Score;
                await server.SendAsync(ProtocolFrame.Push, new SyncResponseMessage { LowerBound = -1, UpperBound = 1000, Messages = new List<MessageForClient> { TextFrom(Peer, 1000, "hi") } });
                WaitFor(() => vm.GetLastMessageTimestamp() == 1000);
                Assert.Equal(1, Score());

                // Read here: the reset goes to the server addressed to myself.
                vm.SessionBeenRead(Peer, HomeItemType.Messages);
                Assert.Equal(0, Score());
                // Reading here sends a notice through the server addressed to Me rather than to
                // Peer, so my other devices can receive it.
                var notice = server.Next(ProtocolFrame.Post).Body.ToObject<SendMessage>();
                Assert.Equal(Me, notice.ReceiverID);
                Assert.Equal((byte)MessageContentType.UserToUserSystemNotification, notice.Type);

                // Another device of mine, with the conversation unread, gets the notice relayed.
                await server.SendAsync(ProtocolFrame.Push, new SyncResponseMessage { LowerBound = 1000, UpperBound = 2000, Messages = new List<MessageForClient> { TextFrom(Peer, 2000, "again") } });
                WaitFor(() => vm.GetLastMessageTimestamp() == 2000);
                Assert.Equal(1, Score());
                // Replays that notice as the server would deliver it to another device of mine:
                // the same Type and Content, sent from Me to Me at 3000.
                var relayed = new MessageForClient
                {
                    InstanceReceiveTime = 3000, TimeStamp = 3000, SenderID = Me, SenderType = (byte)UidType.User,
                    ReceiverID = Me, ReceiverType = (byte)UidType.User, Type = notice.Type, Content = notice.Content
                };
                // Each push's LowerBound equals the newest timestamp already held, so the pushes
                // chain without leaving a gap to sync.
                await server.SendAsync(ProtocolFrame.Push, new SyncResponseMessage { LowerBound = 2000, UpperBound = 3000, Messages = new List<MessageForClient> { relayed } });
                WaitFor(() => vm.GetLastMessageTimestamp() == 3000);
                Assert.Equal(0, Score());
                // The read notice is not stored as a conversation message; only the two texts
                // remain, newest first.
                Assert.Equal(new[] { "again", "hi" }, vm.GetSessionMessages(Peer, UidType.User).Select(x => x.Content));
            }
            finally { vm.Dispose(); }
        }

        [Fact]
        public void Content_over_30000_characters_is_refused_before_anything_is_stored()
        {
            // Port 1 has no server behind it, so the length check must fail before any network or
            // login step.
            using var platform = new TestPlatform(1);
            var vm = new ViewModelClient(platform);
            // 30001 characters is one over the inclusive limit.
            var ex = Assert.Throws<ChatClientException>(() => vm.PreparePostMessage(new string('x', 30001), Peer));
            Assert.Equal((int)ChatClientError.ContentTooLong, ex.HResult);
        }

        [Fact]
        public void Deleting_a_message_removes_only_that_row()
        {
            using var server = new FakeChatServer(Me);
            using var platform = new TestPlatform(server.Port);
            var vm = new ViewModelClient(platform);
            try
            {
                vm.Connect("teacher", "secret");
                var a = vm.PreparePostMessage("a", Peer);
                var b = vm.PreparePostMessage("b", Peer);
                var c = vm.PreparePostMessage("c", Peer);

                // DeleteSessionMessage returns the number of rows removed.
                Assert.Equal(1, vm.DeleteSessionMessage(b));
                // Sorted by receive time, so the assertion does not depend on the order
                // GetSessionMessages returns.
                var left = vm.GetSessionMessages(Peer, UidType.User).Select(x => x.InstanceReceiveTime).OrderBy(x => x);
                Assert.Equal(new[] { a.InstanceReceiveTime, c.InstanceReceiveTime }, left);
            }
            finally { vm.Dispose(); }
        }

        [Fact]
        public void Delta_and_merge_of_a_conversation_page()
        {
            using var server = new FakeChatServer(Me);
            using var platform = new TestPlatform(server.Port);
            var vm = new ViewModelClient(platform);
            try
            {
                vm.Connect("teacher", "secret");
                // track 0 means the message carries no client track id.
                SQLiteChatMessage Msg(long irt, long sender, long track = 0) => new SQLiteChatMessage { InstanceReceiveTime = irt, TimeStamp = irt, SenderID = sender, SenderType = (byte)UidType.User, ClientTrackID = track };

                // My own message comes back under its track id and replaces the local copy; a
                // message already shown is skipped; the rest are new.
                var old = new List<SQLiteChatMessage> { Msg(50, Me, track: 77), Msg(30, Peer) };
                var incoming = new List<SQLiteChatMessage> { Msg(55, Me, track: 77), Msg(30, Peer), Msg(60, Peer) };
                // old[0] and incoming 55 share track 77, so index 0 goes to updates and old[0]
                // takes time 55. Time 30 is already in old and is skipped, and only 60 is new.
                vm.GetNewMessageDelta(old, incoming, out var updates, out var added);
                Assert.Equal(new[] { 0 }, updates);
                Assert.Equal(55, old[0].InstanceReceiveTime);
                Assert.Equal(new long[] { 60 }, added.Select(x => x.InstanceReceiveTime));

                // Newest first: new items go in before the first older one, equal times are kept
                // once, and what is older than everything is appended.
                var page = new List<SQLiteChatMessage> { Msg(50, Peer), Msg(30, Peer), Msg(10, Peer) };
                var more = new List<SQLiteChatMessage> { Msg(60, Peer), Msg(30, Peer), Msg(20, Peer), Msg(5, Peer) };
                // Worked trace: 60 goes in before 50 at index 0, giving 60,50,30,10. 30 is already
                // there and is skipped. 20 goes in before 10 at index 3, giving 60,50,30,20,10. 5
                // is older than all of them and is appended at index 5. The returned indexes are
                // positions in the merged page.
                var indexes = vm.GetMergedMessageAndIndexes(page, more);
                Assert.Equal(new[] { 0, 3, 5 }, indexes);
                Assert.Equal(new long[] { 60, 50, 30, 20, 10, 5 }, page.Select(x => x.TimeStamp));
            }
            finally { vm.Dispose(); }
        }

        [Fact]
        public void ClientConfig_reads_the_apps_connection_data_and_saves_back_in_the_same_form()
        {
            // The settings file that ships with the app (AndroidConfig hands its text over).
            var dir = new System.IO.DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the build output until it reaches the folder holding the solution
            // file, so the shipped asset can be found from any output path.
            while (!System.IO.File.Exists(System.IO.Path.Combine(dir.FullName, "Bellanex.sln")))
                dir = dir.Parent;
            var text = System.IO.File.ReadAllText(System.IO.Path.Combine(dir.FullName, "011_BellanexClientAndroidClient", "Assets", "connection.data"));
            var cfg = ClientConfig.LoadFromString(text);
            Assert.Equal(5081, cfg.Port);
            Assert.Equal("127.0.0.1", cfg.GetHostName());
            Assert.Equal("http://127.0.0.1:5080", cfg.GetNotLoggedInAPIServer());
            // The shipped file lists no preferred server.
            Assert.Empty(cfg.PreferredServer);

            var file = System.IO.Path.GetTempFileName();
            try
            {
                cfg.PreferredServer.Add("127.0.0.1");
                // Turning on APIUseTls changes only the scheme; the API port stays 5080, as the
                // check after the reload shows.
                cfg.APIUseTls = true;
                cfg.Save(file);
                // Loading the saved file must give back the added preferred server and the TLS
                // setting, which shows Save writes a form Load accepts.
                var back = ClientConfig.Load(file);
                Assert.Equal(new[] { "127.0.0.1" }, back.PreferredServer);
                Assert.Equal("https://127.0.0.1:5080", back.GetNotLoggedInAPIServer());
            }
            finally { System.IO.File.Delete(file); }
        }
    }
}

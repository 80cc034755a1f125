/*
 * Exercises the server replacement's account, message, friend and profile jobs end to end. Each
 * test starts its own LiveServer, creates connected clients for named users and drives them
 * through ViewModelClient and the static WebApis calls. Deliveries, status changes and syncs
 * happen asynchronously, so outcomes are awaited with LiveServer.WaitFor before being asserted.
 * Refusals are checked through ChatClientException, by its HResult or its message, or through
 * messages ending in the Failed status.
 */
using System;
using System.Linq;
using Bellanex.ChatClient;
using Bellanex.Interfaces;
using Xunit;

namespace Bellanex.Tests.Server
{
    /// <summary>
    /// The jobs of the server replacement, part 1 (accounts, messages, friends, profile), run
    /// through ViewModelClient and WebApis against the server started in this process.
    /// </summary>
    [Collection("ViewModelClient")]
    public class AccountAndMessageJobTests
    {
        [Fact]
        public void Register_with_the_SMS_code_then_log_in_and_a_wrong_password_is_refused()
        {
            using var live = new LiveServer();
            var vm = live.NewClient();
            var mobile = LiveServer.NewMobile();

            WebApis.GetCaptcha();
            // The expected captcha is read from the server for this client's guid, and whichever
            // of "0000" and "1111" differs from it is sent, so the code is certainly wrong. The
            // refusal must not record an SMS.
            var wrongCaptcha = Assert.Throws<ChatClientException>(() => WebApis.AccountSendRegisterSms("0000" == live.Server.CaptchaCode(WebApis._guid.ToString("N")) ? "1111" : "0000", mobile));
            Assert.NotEqual(0, wrongCaptcha.HResult);
            Assert.Null(live.Server.LastSmsCode(mobile));

            WebApis.GetCaptcha();
            WebApis.AccountSendRegisterSms(live.Server.CaptchaCode(WebApis._guid.ToString("N")), mobile);
            var code = live.Server.LastSmsCode(mobile);
            // The same choice picks an SMS code that is surely wrong before the real code
            // succeeds.
            Assert.Throws<ChatClientException>(() => WebApis.AccountRegister("ann", code == "000000" ? "111111" : "000000", mobile, "secret-1"));
            WebApis.AccountRegister("ann", code, mobile, "secret-1");

            vm.Connect("ann", "secret-1");
            Assert.True(vm.Uid > 0);
            Assert.Equal("ann", WebApis.GetMyUserInfo(vm.Uid, vm.SessionKey).Name);

            var other = live.NewClient();
            // A wrong password on a fresh client must fail with LoginVerifyFailed, carried in
            // HResult.
            var refused = Assert.Throws<ChatClientException>(() => other.Connect("ann", "secret-2"));
            Assert.Equal((int)ChatClientError.LoginVerifyFailed, refused.HResult);
        }

        [Fact]
        public void A_text_reaches_the_friend_and_the_senders_copy_leaves_Sending()
        {
            using var live = new LiveServer();
            var ann = live.User("ann");
            var bob = live.User("bob");
            live.MakeFriends(ann, "bob", bob);

            long sent = 0;
            // MessageSent reports a confirmed message's tracking number. Waiting for it to equal
            // ClientTrackID ties the event to this post.
            ann.MessageSent += (s, e) => sent = e.TrackingNumber;
            var local = ann.PreparePostMessage("hello bob", bob.Uid);
            ann.PostMessageAsync(local);

            LiveServer.WaitFor(() => bob.GetSessionMessages(ann.Uid, UidType.User).Any(m => m.Content == "hello bob"));
            LiveServer.WaitFor(() => sent == local.ClientTrackID);
            var mine = ann.GetMessageByClientId(local.ClientTrackID);
            Assert.NotEqual((int)MessageStatus.Sending, mine.Status);
            var received = bob.GetSessionMessages(ann.Uid, UidType.User).Single(m => m.Content == "hello bob");
            // The sender's and receiver's copies must carry the same server-assigned
            // InstanceReceiveTime.
            Assert.Equal(received.InstanceReceiveTime, mine.InstanceReceiveTime);
        }

        [Fact]
        public void A_text_to_a_stranger_is_refused_and_marked_failed()
        {
            using var live = new LiveServer();
            var ann = live.User("ann");
            var bob = live.User("bob");

            var local = ann.PreparePostMessage("hi stranger", bob.Uid);
            ann.PostMessageAsync(local);

            // The null-conditional keeps the poll going while the message cannot be found yet. A
            // post to a non-friend must end as Failed.
            LiveServer.WaitFor(() => ann.GetMessageByClientId(local.ClientTrackID)?.Status == (int)MessageStatus.Failed);
            Assert.DoesNotContain(bob.GetSessionMessages(ann.Uid, UidType.User), m => m.Content == "hi stranger");
        }

        [Fact]
        public void What_arrived_while_disconnected_is_synced_after_the_reconnect()
        {
            using var live = new LiveServer();
            var ann = live.User("ann");
            var bob = live.User("bob");
            live.MakeFriends(ann, "bob", bob);
            ann.PostMessageAsync(ann.PreparePostMessage("first", bob.Uid));
            LiveServer.WaitFor(() => bob.GetSessionMessages(ann.Uid, UidType.User).Any(m => m.Content == "first"));

            bob.MaxConnectionFailCount = 0;
            bob._chatClient.Disconnect();
            ann.PostMessageAsync(ann.PreparePostMessage("while away", bob.Uid));
            // Both of ann's messages leaving Sending shows the server took the second one while
            // bob was offline, so its absence on bob's side means it was held back.
            LiveServer.WaitFor(() => ann.GetSessionMessages(bob.Uid, UidType.User).Count(m => m.Status != (int)MessageStatus.Sending) == 2);
            Assert.DoesNotContain(bob.GetSessionMessages(ann.Uid, UidType.User), m => m.Content == "while away");

            bob.ReConnect(true);
            LiveServer.WaitFor(() => bob.GetSessionMessages(ann.Uid, UidType.User).Any(m => m.Content == "while away"));
            // The reconnect sync must not duplicate what bob already had.
            Assert.Single(bob.GetSessionMessages(ann.Uid, UidType.User), m => m.Content == "first");
        }

        [Fact]
        public void A_friend_request_agreed_puts_each_in_the_others_contacts()
        {
            using var live = new LiveServer();
            var ann = live.User("ann");
            var bob = live.User("bob");

            WebApis.RequestAddContact("bob", "I am Ann", ann.Uid, ann.SessionKey);
            LiveServer.WaitFor(() => bob.GetPendingFriendRequestsList().Any(r => r.Uid == ann.Uid));
            Assert.Equal("I am Ann", bob.GetPendingFriendRequestsList().Single().Introduce);
            Assert.False(ann.IsUserInContactsList(bob.Uid));

            // The request is accepted by its InstanceReceiveTime, which identifies it to
            // AgreeAddContact.
            WebApis.AgreeAddContact(ann.Uid, bob.GetPendingFriendRequestsList().Single().InstanceReceiveTime, bob.Uid, bob.SessionKey);

            LiveServer.WaitFor(() => ann.IsUserInContactsList(bob.Uid) && bob.IsUserInContactsList(ann.Uid));
            // Each side's friend list holds exactly the other user.
            Assert.Equal(new[] { bob.Uid }, WebApis.GetFriends(ann.Uid, ann.SessionKey).Select(u => u.Uid));
            Assert.Equal(new[] { ann.Uid }, WebApis.GetFriends(bob.Uid, bob.SessionKey).Select(u => u.Uid));
        }

        [Fact]
        public void A_changed_nickname_is_seen_by_the_friend()
        {
            using var live = new LiveServer();
            var ann = live.User("ann");
            var bob = live.User("bob");
            live.MakeFriends(ann, "bob", bob);
            // The change waits until ann's own profile has loaded.
            LiveServer.WaitFor(() => ann.GetMyUserInfo() != null);

            ann.ChangeAccountNickname("Annie");

            LiveServer.WaitFor(() => bob.GetUserDisplayName(ann.Uid, -1, true) == "Annie");
            Assert.Equal("Annie", WebApis.GetMyUserInfo(ann.Uid, ann.SessionKey).DisplayName);

            // A key the server doesn't know is answered 401, which is told as not signed in, not as a network failure.
            var refused = Assert.Throws<ChatClientException>(() => WebApis.UpdateUserDisplayName("Ann", ann.Uid, new byte[16]));
            Assert.StartsWith("尚未登录", refused.Message);
        }

        [Fact]
        public void Reading_clears_the_badge_on_the_readers_other_device_and_a_recalled_message_is_replaced()
        {
            using var live = new LiveServer();
            var ann = live.User("ann");
            var bob = live.User("bob");
            live.MakeFriends(ann, "bob", bob);
            var bobPhone2 = live.NewClient();
            bobPhone2.Connect("bob", "pw-bob");

            ann.PostMessageAsync(ann.PreparePostMessage("read me", bob.Uid));
            // bobPhone2 is a second device on bob's account. Its home page entry for ann has Score
            // 1 after the message and 0 once bob reads on the other device.
            LiveServer.WaitFor(() => bobPhone2.MyHomePage.GetHomePageItems().Any(x => x.TypedID == ann.Uid && x.Score == 1));
            LiveServer.WaitFor(() => bob.GetSessionMessages(ann.Uid, UidType.User).Any(m => m.Content == "read me"));
            var message = bob.GetSessionMessages(ann.Uid, UidType.User).Single(m => m.Content == "read me");

            bob.MessageRead(message.InstanceReceiveTime);
            LiveServer.WaitFor(() => bobPhone2.MyHomePage.GetHomePageItems().Any(x => x.TypedID == ann.Uid && x.Score == 0));

            // A 0 result means ann's recall succeeded. bob's copy must then change content and
            // drop out of the history the server returns to bob.
            Assert.Equal(0, WebApis.DeleteMessage(message.InstanceReceiveTime, ann.Uid, ann.SessionKey));
            LiveServer.WaitFor(() => bob.GetMessageByServerId(message.InstanceReceiveTime)?.Content != "read me");
            Assert.DoesNotContain(WebApis.GetMyMessage(ann.Uid, UidType.User, -1, 0, 100, bob.Uid, bob.SessionKey).Messages, m => m.InstanceReceiveTime == message.InstanceReceiveTime);
            // A message the caller never saw is refused.
            Assert.NotEqual(0, WebApis.DeleteMessage(message.InstanceReceiveTime + 1, bob.Uid, bob.SessionKey));
        }
    }
}

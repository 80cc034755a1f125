/*
 * Drives the app's own screens as ann through voice, video, captcha, mention and QR-share paths,
 * and checks what reaches the other side. Each test builds a RunningApp, acts on views by id or
 * through Choose, and most read the result from bob's or cat's own client. Received polls a
 * client's stored messages for one message kind and parses its JSON, and Download fetches a linked
 * file into memory. Box builds the MPEG-4 boxes for a fake video, and the QR test reads the share
 * intent that the host recorded.
 */
namespace Bellanex.Tests.App
{
    using System;
    using System.Buffers.Binary;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using global::AccessPoint.API.Models;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Views;
    using Android.Widget;
    using Bellanex.ChatClient;
    using Bellanex.ChatClient.VM;
    using Bellanex.Client.AndroidClient;
    using Bellanex.Client.AndroidClient.Activities;
    using Bellanex.Client.AndroidClient.Fragments;
    using Bellanex.Interfaces;
    using Bellanex.Tests.Server;
    using Newtonsoft.Json;
    using Xunit;
    using static Bellanex.Tests.App.Screens;

    /// <summary>
    /// What the app records, picks, draws and shares on the stand-in host: a voice message, a
    /// picked video with its thumbnail, the captcha picture, a mention in a group chat and the shared
    /// QR picture.
    /// </summary>
    [Collection("ViewModelClient")]
    public class MediaAndTextTests
    {
        /// <summary>
        /// Takes a view rather than an activity, so a fragment's view or a window's decor view can
        /// be searched for the id.
        /// </summary>
        static void Click(View view, int id) => view.FindViewById<View>(id).PerformClick();

        /// <summary>The app logged in as ann, in the chat of the group that bob made with her and cat.</summary>
        static (Chat Chat, ViewModelClient Bob, ViewModelClient Cat, long Gid) GroupChat(RunningApp app)
        {
            // ann is registered and her login stored before the host starts, so the app starts
            // signed in.
            app.Live.Register("ann", "pw-ann", LiveServer.NewMobile());
            app.StoreLogin("ann", "pw-ann");
            var bob = app.Live.User("bob");
            var cat = app.Live.User("cat");
            app.Host.Start();
            var dashboard = app.WaitForScreen<Dashboard>();
            // Waits until the app's client holds a session key before bob makes a group that uses
            // ann's uid.
            LiveServer.WaitFor(() => Main.Client.SessionKey != null);
            // bob makes the group with ann and cat, so it has three members counting bob.
            var group = bob.CreateGeneralGroup("reading club", new List<APICreateGroupChatItem>
            {
                new APICreateGroupChatItem { Uid = Main.Client.Uid, UidType = (byte)UidType.User },
                new APICreateGroupChatItem { Uid = cat.Uid, UidType = (byte)UidType.User },
            });
            // Chat is opened only once ann's local cache holds the group and all three members.
            LiveServer.WaitFor(() => Main.Client.GetChatGroupInfoFromLocalCache(group.GID) != null && Main.Client.GetGroupMembersInfo(group.GID).Count == 3);
            // Chat gets the group's id and the GroupChat session type through intent extras.
            dashboard.StartActivity(new Intent(dashboard, typeof(Chat))
                .PutExtra(Chat.ExtraSessionId, group.GID).PutExtra(Chat.ExtraSessionType, (int)UidType.GroupChat));
            return (app.WaitForScreen<Chat>(), bob, cat, group.GID);
        }

        /// <summary>
        /// Polls vm's stored messages of one session, with 30000 passed to WaitFor, for the first
        /// message whose CompositedContent byte equals kind. It then parses that message's Content
        /// as JSON of T. The lambda assigns message as it tests, so the matched message is kept
        /// when the wait ends.
        /// </summary>
        static T Received<T>(ViewModelClient vm, long sessionId, UidType type, CompositedMessageType kind)
        {
            SQLiteChatMessage message = null;
            LiveServer.WaitFor(() => (message = vm.GetSessionMessages(sessionId, type).FirstOrDefault(m => m.CompositedContent == (byte)kind)) != null, 30000);
            return JsonConvert.DeserializeObject<T>(message.Content);
        }

        /// <summary>
        /// Fetches url into a fresh temp file through the client's static DownloadFile and returns
        /// its bytes, removing the file afterwards.
        /// </summary>
        static byte[] Download(string url)
        {
            var file = Path.GetTempFileName();
            ViewModelClient.DownloadFile(url, file);
            var bytes = File.ReadAllBytes(file);
            File.Delete(file);
            return bytes;
        }

        /// <summary>
        /// Builds one MPEG-4 box: a 4-byte big-endian size that counts the 8-byte header, then the
        /// ASCII type in bytes 4 to 7, then the body. For the 84-byte tkhd body the size is 92, so
        /// trak wraps it to 100 and moov to 108.
        /// </summary>
        static byte[] Box(string type, byte[] body)
        {
            var box = new byte[8 + body.Length];
            BinaryPrimitives.WriteInt32BigEndian(box, box.Length);
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(box, 4);
            body.CopyTo(box, 8);
            return box;
        }

        [Fact]
        public void A_voice_message_recorded_with_the_recorder_reaches_the_friend_as_MPEG4_audio()
        {
            using var app = new RunningApp();
            var (dashboard, bob) = AnnAndBob(app);
            var chat = OpenChat(app, dashboard, bob);

            // ReplyVoice shows the recorder fragment, which is then found by its "Recorder" tag.
            Click(chat.Window.DecorView, Resource.Id.ReplyVoice);
            var recorder = (VoiceRecorder)chat.SupportFragmentManager.FindFragmentByTag("Recorder");
            Click(recorder.View, Resource.Id.Record);
            // The first Record click starts recording and the second stops it. The 1200 ms between
            // them gives more than a second of audio, which the Seconds >= 1 check needs.
            Thread.Sleep(1200);
            Click(recorder.View, Resource.Id.Record);
            Click(recorder.View, Resource.Id.Send);

            // bob stores ann's message under ann's uid as a user session.
            var voice = Received<MessageVoice>(bob, Main.Client.Uid, UidType.User, CompositedMessageType.Audio);
            Assert.True(voice.Seconds >= 1);
            var audio = Download(bob.UserFileStorage + voice.Url);
            // Bytes 4 to 11 of an MPEG-4 file are the ftyp box type and its major brand, so this
            // checks that the file is M4A audio.
            Assert.Equal("ftypM4A ", System.Text.Encoding.ASCII.GetString(audio, 4, 8));
        }

        [Fact]
        public void A_picked_video_reaches_the_friend_with_its_thumbnail_of_the_videos_size()
        {
            using var app = new RunningApp();
            var (dashboard, bob) = AnnAndBob(app);
            var chat = OpenChat(app, dashboard, bob);
            // An MP4 whose only track header (tkhd, version 0) gives 320x240, in 16.16 fixed point after 76 bytes.
            var tkhd = new byte[84];
            // 320 << 16 puts 320 in the integer half of the 16.16 value and leaves the fraction at
            // zero.
            BinaryPrimitives.WriteInt32BigEndian(tkhd.AsSpan(76), 320 << 16);
            BinaryPrimitives.WriteInt32BigEndian(tkhd.AsSpan(80), 240 << 16);
            var video = Path.Combine(app.Host.FilesDirectory, "clip.mp4");
            File.WriteAllBytes(video, Box("moov", Box("trak", Box("tkhd", tkhd))));

            // Picked in the gallery from Chat's attachment menu.
            Plugin.Media.CrossMedia.Picked = video;
            // Picked is set before the menu opens, so the gallery pick returns this clip.
            Click(chat.Window.DecorView, Resource.Id.ReplyAttachment);
            // The attachment menu is the last popup menu the host recorded.
            AndroidHost.PopupMenus.Last().PerformItemClick(Resource.Id.video_from_gallery);
            // PreviewVideo's send action sends the clip, and the test waits for Chat to show
            // again.
            Choose(app.WaitForScreen<PreviewVideo>(), Resource.Id.action_send);
            app.WaitForScreen<Chat>();

            var bundle = Received<MessageMediaBundle>(bob, Main.Client.Uid, UidType.User, CompositedMessageType.MediaBundle);
            // The file holds nothing but the tkhd box, so the size bob gets can only have been
            // read from it.
            Assert.Equal((320, 240), (bundle.Media[0].Width, bundle.Media[0].Height));
            // The message's media link serves the video as sent, and its cover as the thumbnail.
            Assert.Equal(File.ReadAllBytes(video), Download(bob.UserMediaFileStorage + bundle.Media[0].Url));
            // The same link with ?type=thumb returns the cover, which must decode to a bitmap of
            // 320x240.
            var thumbnail = Download(bob.UserMediaFileStorage + bundle.Media[0].Url + "?type=thumb");
            var picture = BitmapFactory.DecodeByteArray(thumbnail, 0, thumbnail.Length);
            Assert.Equal((320, 240), (picture.Width, picture.Height));
        }

        [Fact]
        public void The_register_screen_shows_the_servers_captcha_as_a_picture()
        {
            using var app = new RunningApp();
            app.Host.Start();
            // No login is stored, so the app opens on AccountLogin, and the register button leads
            // on to AccountRegister.
            Click(app.WaitForScreen<AccountLogin>().Window.DecorView, Resource.Id.RegisterButton);
            var image = app.WaitForScreen<AccountRegister>().FindViewById<ImageView>(Resource.Id.RegisterCaptchaImage);

            // The captcha arrives after the screen shows, so the host runs until the image view
            // has a bitmap.
            Assert.True(app.Host.RunUntil(() => image.Bitmap != null, Wait));
            Assert.True(image.Bitmap.Width > 1 && image.Bitmap.Height > 1);
        }

        [Fact]
        public void A_mention_typed_in_a_group_chat_and_followed_by_more_text_is_sent_with_its_uid()
        {
            using var app = new RunningApp();
            var (chat, bob, cat, gid) = GroupChat(app);
            var editor = chat.FindViewById<EditText>(Resource.Id.ReplyEditor);

            // Typing @ in a group chat opens SelectGroupMember.
            editor.EditableText.Append("@");
            var picker = app.WaitForScreen<SelectGroupMember>();
            var list = ((SelectRecipient)picker.SupportFragmentManager.Fragments.Single()).RecipientsRecycler;
            // The list fills after the screen shows, and two rows are expected for the
            // three-member group.
            Assert.True(app.Host.RunUntil(() => list.ChildCount == 2, Wait));
            // Single fails if bob's Name text is in no row or in both rows.
            Enumerable.Range(0, 2).Select(list.GetChildAt).Single(row => row.FindViewById<TextView>(Resource.Id.Name).Text == "bob").PerformClick();
            Choose(picker, Resource.Id.sgm_menu_Confirm);
            // The pick returns to Chat with "@bob " in the editor, and on failure the editor's
            // text is shown.
            Assert.True(app.Host.RunUntil(() => app.Host.Current == chat && editor.Text == "@bob ", Wait), editor.Text);
            editor.EditableText.Append("see you");
            Click(chat.Window.DecorView, Resource.Id.ReplySend);

            // cat, the third member, reads the message from the group session.
            var sent = Received<MessagePlainTextWithAt>(cat, gid, UidType.GroupChat, CompositedMessageType.PlainTextWithAt);
            // PlainText holds only the text typed after the mention, and bob's uid travels alone
            // in Uids.
            Assert.Equal("see you", sent.PlainText);
            Assert.Equal(bob.Uid, sent.Uids.Single().Uid);
        }

        [Fact]
        public void Transponders_shared_QR_picture_goes_out_as_image_png()
        {
            using var app = new RunningApp();
            var (chat, _, _, _) = GroupChat(app);
            Choose(chat, Resource.Id.chat_session_profile);
            Choose(app.WaitForScreen<GroupInfo>(), Resource.Id.action_share);
            // Counting the started activities first means only intents started by the send are
            // searched.
            var started = AndroidHost.StartedActivities.Count;
            Choose(app.WaitForScreen<Transponder>(), Resource.Id.menu_send);

            Intent share = null;
            // ToArray snapshots the host's list before the earlier entries are skipped, and the
            // last ACTION_SEND left is the share.
            Assert.True(app.Host.RunUntil(() => (share = AndroidHost.StartedActivities.ToArray().Skip(started).LastOrDefault(i => i.Action == Intent.ActionSend)) != null, Wait));
            Assert.Equal("image/png", share.Type);
            // The picture goes out as the FileProvider's content URI, which opens as a PNG.
            var picture = (Android.Net.Uri)share.GetParcelableExtra(Intent.ExtraStream);
            Assert.Equal("content", picture.Scheme);
            using var png = app.Host.Application.ContentResolver.OpenInputStream(picture);
            // 0x89 is the first byte of the PNG signature.
            Assert.Equal(0x89, png.ReadByte());
        }
    }
}

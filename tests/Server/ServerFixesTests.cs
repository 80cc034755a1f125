using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bellanex.AppLink;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using Newtonsoft.Json;
using Xunit;

namespace Bellanex.Tests.Server
{
    /// <summary>
    /// A video message and a refused QR link, run through the app's clients (ViewModelClient)
    /// against the in-process server replacement.
    /// </summary>
    [Collection("ViewModelClient")]
    public class ServerFixesTests
    {
        [Fact]
        public void A_video_sent_downloads_from_its_message_as_the_bytes_sent_with_its_cover_as_the_thumbnail()
        {
            using var live = new LiveServer();
            var ann = live.User("ann");
            var bob = live.User("bob");
            live.MakeFriends(ann, "bob", bob);
            var dir = Path.Combine(Path.GetTempPath(), "bellanex-video-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var video = Enumerable.Range(0, 200 * 1024).Select(i => (byte)(i * 13)).ToArray();
                var cover = Enumerable.Range(0, 3000).Select(i => (byte)(i * 5)).ToArray();
                File.WriteAllBytes(Path.Combine(dir, "clip.mp4"), video);
                File.WriteAllBytes(Path.Combine(dir, "cover.jpg"), cover);

                // As Chat.SendMessageWithVideo sends it: the video's path in the bundle, its cover in ExtraInfo.
                var bundle = new MessageMediaBundle { Media = new List<Media> { new Media { Type = MediaType.Video, Width = 16, Height = 9, Url = Path.Combine(dir, "clip.mp4") } } };
                ann.PostMessageAsync(ann.PreparePostMessage(JsonConvert.SerializeObject(bundle), bob.Uid, UidType.User, CompositedMessageType.MediaBundle),
                    0, 0, JsonConvert.SerializeObject(new List<string> { Path.Combine(dir, "cover.jpg") }));

                SQLiteChatMessage received = null;
                LiveServer.WaitFor(() => (received = bob.GetSessionMessages(ann.Uid, UidType.User)
                    .FirstOrDefault(m => m.CompositedContent == (byte)CompositedMessageType.MediaBundle)) != null);
                // The app's media items load the message's media URL, and its thumbnail with ?type=thumb.
                var url = bob.UserMediaFileStorage + JsonConvert.DeserializeObject<MessageMediaBundle>(received.Content).Media[0].Url;
                ViewModelClient.DownloadFile(url, Path.Combine(dir, "video"));
                ViewModelClient.DownloadFile(url + "?type=thumb", Path.Combine(dir, "thumb"));
                Assert.Equal(video, File.ReadAllBytes(Path.Combine(dir, "video")));
                Assert.Equal(cover, File.ReadAllBytes(Path.Combine(dir, "thumb")));
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void A_bad_QR_link_is_refused_with_the_clients_expired_link_message()
        {
            using var live = new LiveServer();
            var ann = live.User("ann");
            var link = AppLinkBuilder.Build(new AppLinkInfo { Prefix = "g", LinkID = "0123456789abcdef0123" }, true);

            // ScratchPad shows this message in its link error dialog.
            var e = Assert.Throws<ChatClientException>(() => ann.DecodeLink(new Uri(link)).GetAwaiter().GetResult());
            Assert.Contains("二维码已失效", e.Message);
        }
    }
}

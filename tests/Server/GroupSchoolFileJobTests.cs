/*
 * Exercises the server replacement's group, school, announcement, file and group link jobs end to
 * end, each test on its own LiveServer with connected ViewModelClient users. Actions go through
 * the client's methods and its AccessPointClient. Results are checked from the other users'
 * clients or the static WebApis queries, with LiveServer.WaitFor covering deliveries that arrive
 * asynchronously. Member builds the user entry that group creation takes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AccessPoint.API.Models;
using AccessPoint.API.V1.Models;
using Bellanex.AccessPoint.WebAPI;
using Bellanex.ChatClient;
using Bellanex.ChatClient.VM;
using Bellanex.Interfaces;
using Xunit;

namespace Bellanex.Tests.Server
{
    /// <summary>
    /// The jobs of the server replacement, part 2 (groups, schools, announcements, files, app
    /// links), run through ViewModelClient and AccessPointClient against the in-process server.
    /// </summary>
    [Collection("ViewModelClient")]
    public class GroupSchoolFileJobTests
    {
        static APICreateGroupChatItem Member(ViewModelClient vm) => new APICreateGroupChatItem { Uid = vm.Uid, UidType = (byte)UidType.User };

        [Fact]
        public void A_group_message_reaches_both_members_and_a_removed_member_is_told()
        {
            using var live = new LiveServer();
            var ann = live.User("ann");
            var bob = live.User("bob");
            var cat = live.User("cat");
            var group = ann.CreateGeneralGroup("reading club", new List<APICreateGroupChatItem> { Member(bob), Member(cat) });

            ann.PostMessageAsync(ann.PreparePostMessage("welcome", group.GID, UidType.GroupChat));
            LiveServer.WaitFor(() => bob.GetSessionMessages(group.GID, UidType.GroupChat).Any(m => m.Content == "welcome"));
            LiveServer.WaitFor(() => cat.GetSessionMessages(group.GID, UidType.GroupChat).Any(m => m.Content == "welcome"));

            // Removal is checked three ways: cat receives the removal notice in the group session,
            // bob's member list no longer holds cat, and cat's next post fails.
            ann.RemoveGroupMembers(group.GID, cat.Uid);
            LiveServer.WaitFor(() => cat.GetSessionMessages(group.GID, UidType.GroupChat).Any(m => m.Content.Contains("您已被管理员移出群聊")));
            Assert.DoesNotContain(WebApis.GetChatGroupUsersInfo(group.GID, bob.Uid, bob.SessionKey), u => u.Uid == cat.Uid);

            // A removed member's post is refused.
            var late = cat.PreparePostMessage("still here?", group.GID, UidType.GroupChat);
            cat.PostMessageAsync(late);
            LiveServer.WaitFor(() => cat.GetMessageByClientId(late.ClientTrackID)?.Status == (int)MessageStatus.Failed);
        }

        [Fact]
        public void A_school_gets_a_class_and_a_teacher_who_enrolls_in_the_class()
        {
            using var live = new LiveServer();
            var ann = live.User("ann");
            var bob = live.User("bob");
            // Friendship is set up first because the teacher is added from ann's contacts.
            live.MakeFriends(ann, "bob", bob);

            var school = ann.CreateSchool("Hill School");
            // The class is a group chat, and its GID is the one bob later enrolls in and whose
            // members are queried.
            var classGroup = ann.CreateClass(school.SchooldID, "Class 1");
            Assert.Equal(new[] { "Class 1" }, WebApis.GetClassList(school.SchooldID, ann.Uid, ann.SessionKey).Select(c => c.ClassName));
            Assert.True(ann.AccessPointClient.School.AddTeacherFromContactsAsync(school.SchooldID, bob.Uid).Result.Success);
            Assert.Contains(WebApis.GetSchoolList(bob.Uid, bob.SessionKey), s => s.SchoolID == school.SchooldID);

            Assert.True(bob.EnrollClass(classGroup.GID, true));

            var member = WebApis.GetChatGroupUsersInfo(classGroup.GID, bob.Uid, bob.SessionKey).Single(u => u.Uid == bob.Uid);
            // After bob enrolls, the class group lists him with IsAdmin 1.
            Assert.Equal(1, member.IsAdmin);
        }

        [Fact]
        public void An_announcement_is_fetched_by_a_member_acknowledged_and_counted()
        {
            using var live = new LiveServer();
            var ann = live.User("ann");
            var bob = live.User("bob");
            var group = ann.CreateGeneralGroup("parents", new List<APICreateGroupChatItem> { Member(bob) });

            // RequireConfirm is set to 1, and the acknowledgement below is recorded against it.
            var posted = ann.PostAnnouncement(new APISendNotification { ChatGroup_ID = group.GID, ContentType = 1, RequireConfirm = 1, Title = "Trip", Content = "Bring lunch" });
            Assert.NotNull(posted);
            // The message that names it is the app's to post (Chat posts it when CreateAnnouncement returns).
            ann.PostMessageAsync(ann.PreparePostMessage(Newtonsoft.Json.JsonConvert.SerializeObject(new MessageZhihui { ZhihuiId = posted.ZhihuiID, GroupChatID = group.GID, Title = "Trip", Content = "Bring lunch" }),
                group.GID, UidType.GroupChat, CompositedMessageType.Zhihui));

            LiveServer.WaitFor(() => bob.GetAnnouncementById(posted.ZhihuiID) != null);
            Assert.Equal("Bring lunch", bob.GetAnnouncementById(posted.ZhihuiID).Content);
            bob.MarkAnnouncementRead(posted.ZhihuiID);
            // Reading alone records exactly one response, of type Read, which the author can see.
            Assert.Equal(ResponseType.Read, ann.GetAnnouncementResponses(posted.ZhihuiID).Single().ResponseType);

            bob.AcknowledgeAnnouncement(posted.ZhihuiID);
            var responses = ann.GetAnnouncementResponses(posted.ZhihuiID);
            // Counting instead of Single checks that bob's acknowledgement appears exactly once,
            // whatever other responses the list holds.
            Assert.Equal(1, responses.Count(r => r.UserId == bob.Uid && r.ResponseType == ResponseType.Acknowledged));
        }

        [Fact]
        public void A_picture_through_the_object_store_and_a_file_through_the_legacy_upload_come_back_byte_for_byte()
        {
            using var live = new LiveServer();
            var ann = live.User("ann");
            // This is 300 KiB, or 307200 bytes, of a pattern that wraps at 256. For example, i =
            // 37 gives 259 and so byte 3, so a dropped or reordered part would change the content.
            var picture = Enumerable.Range(0, 300 * 1024).Select(i => (byte)(i * 7)).ToArray();
            var document = System.Text.Encoding.UTF8.GetBytes("minutes of the meeting");

            var media = ann.AccessPointClient.File.MultipartUploadUserMediaFileAsync(new APIUploadMediaFile { Type = (byte)MediaFileTypes.Image, OriginalFile = "photo.jpg" },
                new MemoryStream(picture), "photo.jpg", false).Result;
            Assert.True(media.Success);
            var file = WebApis.UploadUserFile(new MemoryStream(document), "minutes.txt", ann.Uid, ann.SessionKey);

            var dir = Path.Combine(Path.GetTempPath(), "bellanex-dl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // Each download URL joins the server address, the storage folder for that kind of
                // upload, and the path the upload returned.
                ViewModelClient.DownloadFile(WebApis.ServerAddr + ViewModelClient.MediaFileStorageFolderPath + media.Result.Path, Path.Combine(dir, "photo"));
                ViewModelClient.DownloadFile(WebApis.ServerAddr + ViewModelClient.FileStorageFolderPath + file.Path, Path.Combine(dir, "minutes"));
                Assert.Equal(picture, File.ReadAllBytes(Path.Combine(dir, "photo")));
                Assert.Equal(document, File.ReadAllBytes(Path.Combine(dir, "minutes")));
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void A_groups_QR_link_is_made_and_joined_by_another_user()
        {
            using var live = new LiveServer();
            var ann = live.User("ann");
            var cat = live.User("cat");
            // The group starts with no invited members, so cat can join only by the link.
            var group = ann.CreateGeneralGroup("choir", new List<APICreateGroupChatItem>());

            var (link, _) = ann.GenerateGroupBarcode(group.GID).Result;
            // The link is decoded into its id and content, and the content is turned into the
            // group's info.
            var (linkId, decoded) = cat.DecodeLink(new Uri(link)).Result;
            var (info, _) = cat.BarcodeLinkToGroupInfo(decoded);
            Assert.Equal("choir", info.OriginalName);

            cat.JoinGroupByBarcode(info.GID, linkId).Wait();

            Assert.Contains(WebApis.GetChatGroupUsersInfo(group.GID, ann.Uid, ann.SessionKey), u => u.Uid == cat.Uid);
            // Task.Wait wraps failures in AggregateException, hence ThrowsAny. The link id used
            // with another GID must fail.
            Assert.ThrowsAny<Exception>(() => cat.JoinGroupByBarcode(info.GID + 1, linkId).Wait());
        }
    }
}

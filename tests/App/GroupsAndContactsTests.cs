/*
 * The tests start from a signed-in Dashboard through LoggedIn. They check their effects on the
 * server with WebApis calls made with Main.Client's uid and session key, and on friends who have
 * their own ViewModelClients. ContactsPage opens the contacts tab, Invite picks contacts through
 * SelectRecipients, MembersOnServer asks the server for a group's members, and VisibleButtons
 * gathers buttons a user could see. Some groups are made straight through the client API with
 * CreateGeneralGroup, so a test can start at the screen it is about. Friends are made after
 * sign-in, so each change must reach screens that are already open.
 */
namespace Bellanex.Tests.App
{
    using System.Collections.Generic;
    using System.Linq;
    using global::AccessPoint.API.Models;
    using Android.App;
    using Android.Content;
    using Android.Support.Design.Button;
    using Android.Support.Design.Widget;
    using Android.Support.V4.View;
    using Android.Views;
    using Android.Widget;
    using Bellanex.ChatClient;
    using Bellanex.Client.AndroidClient;
    using Bellanex.Client.AndroidClient.Activities;
    using Bellanex.Interfaces;
    using Xunit;
    using static Bellanex.Tests.App.Screens;
    using AlertDialog = Android.Support.V7.App.AlertDialog;

    /// <summary>
    /// Groups and contacts from the app's start through its own views against the server
    /// replacement: a new group from the dashboard, members added, the group's management, a new
    /// friend on the contacts page and a user's page.
    /// </summary>
    [Collection("ViewModelClient")]
    public class GroupsAndContactsTests
    {
        /// <summary>The dashboard's contacts page, shown through the bottom navigation.</summary>
        static View ContactsPage(RunningApp app, Dashboard dashboard)
        {
            // Setting the selected item switches the pager to the contacts page.
            dashboard.FindViewById<BottomNavigationView>(Resource.Id.DashboardNavigation).SelectedItemId = Resource.Id.dashboard_nav_contacts;
            var pager = dashboard.FindViewById<ViewPager>(Resource.Id.DashboardPager);
            var requests = dashboard.GetString(Resource.String.title_activity_friend_requests);
            View page = null;
            // The pager can hold more than one page as children, so the contacts page is found as
            // the one with a friend requests row, not by position.
            Assert.True(app.Host.RunUntil(() => (page = Enumerable.Range(0, pager.ChildCount).Select(pager.GetChildAt).FirstOrDefault(p => Row(p, requests) != null)) != null, Wait));
            return page;
        }

        /// <summary>Picks contacts on CreateGroup through SelectRecipients until they are listed as invited.</summary>
        static void Invite(RunningApp app, CreateGroup create, params string[] names)
        {
            // The PhoneContact option on CreateGroup opens SelectRecipients.
            Press(app, create.CreateGroupOptionsList, create.GetString(Resource.String.PhoneContact));
            var select = app.WaitForScreen<SelectRecipients>();
            // Each name is pressed anywhere in the picker's window; done then returns to the same
            // CreateGroup.
            foreach (var name in names) Press(app, select.Window.DecorView, name);
            Choose(select, Resource.Id.menu_recipients_done);
            app.WaitForScreen<CreateGroup>();
            // Returns only when every picked name is listed among the invitations.
            Assert.True(app.Host.RunUntil(() => names.All(n => Row(create.CreateGroupInvitationsList, n) != null), Wait));
        }

        /// <summary>
        /// Reads the members from the server, not from the client's cache.
        /// </summary>
        static List<long> MembersOnServer(long gid) => WebApis.GetChatGroupUsersInfo(gid, Main.Client.Uid, Main.Client.SessionKey).Select(u => u.Uid).ToList();

        /// <summary>
        /// Descends only through visible views, so buttons under a hidden parent are left out; a
        /// null view gives none.
        /// </summary>
        static IEnumerable<MaterialButton> VisibleButtons(View view) => view == null || view.Visibility != ViewStates.Visible ? Enumerable.Empty<MaterialButton>()
            : view is MaterialButton b ? new[] { b }
            : view is ViewGroup g ? Enumerable.Range(0, g.ChildCount).SelectMany(i => VisibleButtons(g.GetChildAt(i))) : Enumerable.Empty<MaterialButton>();

        /// <summary>The app signed in as ann, with bob and carl (their own clients) as friends; on the Dashboard.</summary>
        static (Dashboard, ViewModelClient, ViewModelClient) AnnWithBobAndCarl(RunningApp app)
        {
            // Both friends' clients exist before ann signs in; the friendships are made after.
            var bob = app.Live.User("bob");
            var carl = app.Live.User("carl");
            var dashboard = LoggedIn(app);
            app.Live.MakeFriends(Main.Client, "bob", bob);
            app.Live.MakeFriends(Main.Client, "carl", carl);
            return (dashboard, bob, carl);
        }

        [Fact]
        public void A_new_group_made_from_the_dashboard_with_two_friends_opens_its_chat()
        {
            using var app = new RunningApp();
            var (dashboard, bob, carl) = AnnWithBobAndCarl(app);

            Choose(dashboard, Resource.Id.dashboard_menu_new_group);
            var create = app.WaitForScreen<CreateGroup>();
            create.CreateGroupNameEditor.EditText.Text = "class 3";
            Invite(app, create, "bob", "carl");
            // Done creates the group and must open its Chat.
            Choose(create, Resource.Id.menu_done);

            var chat = app.WaitForScreen<Chat>();
            // The group id comes from the chat's intent, or -1 if it is missing.
            var gid = chat.Intent.GetLongExtra(Chat.ExtraSessionId, -1);
            Assert.Equal((int)UidType.GroupChat, chat.Intent.GetIntExtra(Chat.ExtraSessionType, -1));
            Assert.Equal("class 3", WebApis.GetGroupChatInfo(gid, Main.Client.Uid, Main.Client.SessionKey).Name);
            // The creator plus both invited friends, compared unordered.
            Assert.Equal(new[] { Main.Client.Uid, bob.Uid, carl.Uid }.OrderBy(u => u), MembersOnServer(gid).OrderBy(u => u));
            // Each friend's own client must learn of the group too.
            Assert.True(app.Host.RunUntil(() => bob.GetChatGroupInfoFromLocalCache(gid) != null && carl.GetChatGroupInfoFromLocalCache(gid) != null, Wait));
        }

        [Fact]
        public void A_contact_added_through_GroupMembers_joins_the_group_on_the_server()
        {
            using var app = new RunningApp();
            var (dashboard, bob, carl) = AnnWithBobAndCarl(app);
            // A group of ann and bob only, made through the API, so that carl is the one to add.
            var group = Main.Client.CreateGeneralGroup("choir", new List<APICreateGroupChatItem> { new APICreateGroupChatItem { Uid = bob.Uid, UidType = (byte)UidType.User } });

            // GroupMembers is opened straight from the Dashboard with the group id.
            dashboard.StartActivity(new Intent(dashboard, typeof(GroupMembers)).PutExtra(GroupMembers.ExtraGroupId, group.GID));
            Choose(app.WaitForScreen<GroupMembers>(), Resource.Id.menu_group_members_add);
            var create = app.WaitForScreen<CreateGroup>();
            // Adding members reuses CreateGroup, which shows the existing group's name.
            Assert.Equal("choir", create.CreateGroupNameEditor.EditText.Text);
            Invite(app, create, "carl");
            Choose(create, Resource.Id.menu_done);

            // Carl must be a member on the server before the confirming dialog is answered.
            Assert.True(app.Host.RunUntil(() => MembersOnServer(group.GID).Contains(carl.Uid), Wait));
            Assert.True(app.Host.RunUntil(() => AndroidHost.Dialogs.LastOrDefault() is AlertDialog, Wait));
            ((AlertDialog)AndroidHost.Dialogs.Last()).PerformButton(DialogButtonType.Positive);
            app.WaitForScreen<GroupMembers>();
        }

        [Fact]
        public void GroupManagement_opens_from_GroupInfo_and_its_name_policy_and_mute_settings_reach_the_server()
        {
            using var app = new RunningApp();
            var bob = app.Live.User("bob");
            var dashboard = LoggedIn(app);
            var group = Main.Client.CreateGeneralGroup("choir", new List<APICreateGroupChatItem> { new APICreateGroupChatItem { Uid = bob.Uid, UidType = (byte)UidType.User } });
            dashboard.StartActivity(new Intent(dashboard, typeof(GroupInfo)).PutExtra(GroupInfo.ExtraGroupId, group.GID));
            var info = app.WaitForScreen<GroupInfo>();

            // The manage row on GroupInfo is pressed by its title text.
            Press(app, info.Window.DecorView, info.GetString(Resource.String.titleGroupManage));
            var manage = app.WaitForScreen<GroupManagement>();
            Assert.Equal("choir", manage.GroupName.Text);
            manage.ChangeGroupName.PerformClick();
            // Renaming asks in an AlertDialog whose edit field holds the new name.
            var rename = Assert.IsType<AlertDialog>(AndroidHost.Dialogs.Last());
            rename.FindViewById<EditText>(Resource.Id.edit).Text = "chorus";
            rename.PerformButton(DialogButtonType.Positive);
            Assert.True(app.Host.RunUntil(() => WebApis.GetGroupChatInfo(group.GID, Main.Client.Uid, Main.Client.SessionKey).Name == "chorus", Wait));
            // One click each on the policy and mute switches.
            manage.GroupPolicyOption.FindViewById<View>(Resource.Id.SwitchWidget).PerformClick();
            manage.GroupMuteOption.FindViewById<View>(Resource.Id.SwitchWidget).PerformClick();

            APIGroupChatSettings settings = null;
            // After the two clicks, the server's settings must show AddUserPolicy 1 and
            // RejectButAdmin set; the assignment keeps the last read for the second check.
            Assert.True(app.Host.RunUntil(() => (settings = WebApis.GetGroupChatInfo(group.GID, Main.Client.Uid, Main.Client.SessionKey).Settings).AddUserPolicy == 1 && settings.RejectButAdmin, Wait));
        }

        [Fact]
        public void A_friend_agreed_to_shows_on_the_open_contacts_page()
        {
            using var app = new RunningApp();
            var bob = app.Live.User("bob");
            var dashboard = LoggedIn(app);
            // The contacts page is open before the friendship exists, so the new row must appear
            // on a page already shown.
            var contacts = ContactsPage(app, dashboard);

            app.Live.MakeFriends(Main.Client, "bob", bob);

            Assert.True(app.Host.RunUntil(() => Row(contacts, "bob") != null, Wait));
        }

        [Fact]
        public void UserInfo_offers_a_message_to_a_friend_and_friendship_to_a_stranger_with_no_blank_buttons()
        {
            using var app = new RunningApp();
            var bob = app.Live.User("bob");
            var carl = app.Live.User("carl");
            var dashboard = LoggedIn(app);
            app.Live.MakeFriends(Main.Client, "bob", bob);

            Press(app, ContactsPage(app, dashboard), "bob");
            var friend = app.WaitForScreen<UserInfo>();
            // A friend's page shows a send-message button and no add-as-friend option.
            Assert.Contains(friend.GetString(Resource.String.si_sendmessage), VisibleButtons(friend.Window.DecorView).Select(b => b.Text));
            Assert.Null(Row(friend.SessionOptionsList, friend.GetString(Resource.String.si_addasfriend)));
            // Back on the Dashboard before the next step, so the following presses start from it.
            friend.Finish();
            app.WaitForScreen<Dashboard>();

            // A stranger met in bob's group, whose members ann (not an admin) can open.
            var group = bob.CreateGeneralGroup("club", new List<APICreateGroupChatItem>
            {
                new APICreateGroupChatItem { Uid = Main.Client.Uid, UidType = (byte)UidType.User },
                new APICreateGroupChatItem { Uid = carl.Uid, UidType = (byte)UidType.User },
            });
            // Ann's client must know carl as a member before GroupMembers can list him.
            Assert.True(app.Host.RunUntil(() => Main.Client.GetGroupMembersInfo(group.GID).Any(m => m.Uid == carl.Uid), Wait));
            dashboard.StartActivity(new Intent(dashboard, typeof(GroupMembers)).PutExtra(GroupMembers.ExtraGroupId, group.GID));
            Press(app, app.WaitForScreen<GroupMembers>().Window.DecorView, "carl");
            var stranger = app.WaitForScreen<UserInfo>();
            // A stranger's page offers friendship.
            Assert.NotNull(Row(stranger.SessionOptionsList, stranger.GetString(Resource.String.si_addasfriend)));
            var buttons = VisibleButtons(stranger.Window.DecorView).ToList();
            // No visible button may be blank, and the delete-contact button must not be among
            // them.
            Assert.All(buttons, b => Assert.False(string.IsNullOrWhiteSpace(b.Text)));
            Assert.DoesNotContain(stranger.DeleteContactButton, buttons);
        }
    }
}

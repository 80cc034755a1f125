/*
 * A friend's own client sends a message, and one test checks that it shows in the Dashboard's
 * conversation list and that tapping its row opens Chat for that friend. FindConversation searches
 * the view tree depth-first for the row showing the preview.
 */
namespace Bellanex.Tests.App
{
    using Android.Views;
    using Android.Widget;
    using Bellanex.Client.AndroidClient;
    using Bellanex.Client.AndroidClient.Activities;
    using Bellanex.Interfaces;
    using Bellanex.Tests.Server;
    using Xunit;
    using static Bellanex.Tests.App.Screens;

    /// <summary>
    /// The dashboard's conversation list: what arrives shows there, and a row opens its chat.
    /// </summary>
    [Collection("ViewModelClient")]
    public class DashboardTests
    {
        /// <summary>The row (item_home) whose preview shows the text, or null.</summary>
        static View FindConversation(View view, string preview)
        {
            if (view is ViewGroup group)
            {
                // FindViewById searches all descendants, so without the Parent check an outer
                // container would match too; this picks the group that directly holds the preview.
                if (group.FindViewById<TextView>(Resource.Id.home_preview) is TextView text && text.Parent == group && text.Text == preview)
                    return group;
                for (var i = 0; i < group.ChildCount; i++)
                    if (FindConversation(group.GetChildAt(i), preview) is View found) return found;
            }
            return null;
        }

        [Fact]
        public void A_received_message_shows_in_the_conversation_list_and_its_row_opens_the_chat()
        {
            using var app = new RunningApp();
            app.Live.Register("eve", "pw-eve", LiveServer.NewMobile());
            app.StoreLogin("eve", "pw-eve");
            var fred = app.Live.User("fred");
            app.Host.Start();
            var dashboard = app.WaitForScreen<Dashboard>();
            // The friendship is made after the Dashboard shows, so the row must appear without a
            // restart.
            app.Live.MakeFriends(Main.Client, "fred", fred);

            fred.PostMessageAsync(fred.PreparePostMessage("hi eve", Main.Client.Uid, UidType.User));

            View row = null;
            Assert.True(app.Host.RunUntil(() => (row = FindConversation(dashboard.Window.DecorView, "hi eve")) != null, Wait));
            row.PerformClick();
            var chat = app.WaitForScreen<Chat>();
            // Both extras read -1 when missing, which fails the comparison.
            Assert.Equal((fred.Uid, (int)UidType.User),
                (chat.Intent.GetLongExtra(Chat.ExtraSessionId, -1), chat.Intent.GetIntExtra(Chat.ExtraSessionType, -1)));
        }
    }
}

namespace Bellanex.Tests.App
{
    using System;
    using System.Linq;
    using Android.App;
    using Android.Content;
    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Widget;
    using Bellanex.ChatClient;
    using Bellanex.Client.AndroidClient;
    using Bellanex.Client.AndroidClient.Activities;
    using Bellanex.Interfaces;
    using Bellanex.Tests.Server;
    using Xunit;

    /// <summary>The app tests' steps on a screen's own views: typing, clicking, finding rows and picking menu items.</summary>
    static class Screens
    {
        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        public static void Enter(Activity screen, int id, string text) => screen.FindViewById<TextView>(id).Text = text;
        public static void Click(Activity screen, int id) => screen.FindViewById<View>(id).PerformClick();

        public static bool Shows(View view, string text) => view is TextView t && t.Text == text
            || view is ViewGroup g && Enumerable.Range(0, g.ChildCount).Any(i => Shows(g.GetChildAt(i), text));

        /// <summary>The shown text view under the view whose text is the text, or null.</summary>
        public static TextView FindText(View view, string text)
        {
            if (view == null || view.Visibility != ViewStates.Visible) return null;
            if (view is TextView shown && shown.Text == text) return shown;
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    if (FindText(group.GetChildAt(i), text) is TextView found) return found;
            return null;
        }

        /// <summary>The row of a list that shows the text, or null.</summary>
        public static View Row(View view, string text)
        {
            if (!(view is ViewGroup group)) return null;
            for (var i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (group is RecyclerView && Shows(child, text)) return child;
                if (Row(child, text) is View row) return row;
            }
            return null;
        }

        /// <summary>Clicks the row of a list under the view that shows the text, once the list has it.</summary>
        public static void Press(RunningApp app, View screen, string text)
        {
            View row = null;
            Assert.True(app.Host.RunUntil(() => (row = Row(screen, text)) != null, Wait), $"no row \"{text}\"");
            row.PerformClick();
        }

        /// <summary>The item of the screen's options menu, as the screen builds the menu.</summary>
        public static IMenuItem MenuItem(Activity screen, int id)
        {
            var menu = new Menu(screen);
            screen.OnCreateOptionsMenu(menu);
            return menu.FindItem(id);
        }

        /// <summary>Picks the item of the screen's options menu, as a tap on it in the action bar does.</summary>
        public static void Choose(Activity screen, int id) => screen.OnOptionsItemSelected(MenuItem(screen, id));

        /// <summary>The app started signed in as ann (a stored login), on its Dashboard with its session open.</summary>
        public static Dashboard LoggedIn(RunningApp app)
        {
            app.Live.Register("ann", "pw-ann", LiveServer.NewMobile());
            app.StoreLogin("ann", "pw-ann");
            app.Host.Start();
            var dashboard = app.WaitForScreen<Dashboard>();
            LiveServer.WaitFor(() => Main.Client.SessionKey != null);
            return dashboard;
        }

        /// <summary>The app signed in as ann, with bob (his own client) as a friend; on the Dashboard.</summary>
        public static (Dashboard, ViewModelClient) AnnAndBob(RunningApp app)
        {
            var bob = app.Live.User("bob");
            var dashboard = LoggedIn(app);
            app.Live.MakeFriends(bob, "ann", Main.Client);
            return (dashboard, bob);
        }

        /// <summary>The chat with the user, opened from the screen.</summary>
        public static Chat OpenChat(RunningApp app, Activity from, ViewModelClient with)
        {
            from.StartActivity(new Intent(from, typeof(Chat)).PutExtra(Chat.ExtraSessionId, with.Uid).PutExtra(Chat.ExtraSessionType, (int)UidType.User));
            return app.WaitForScreen<Chat>();
        }
    }
}

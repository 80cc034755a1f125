/*
 * Drives the Android client through its host against the in-process server replacement: each test
 * registers accounts on app.Live, reaches the Dashboard by the login form or by stored
 * credentials, then acts on real activities and fragments. It checks the UI and what the server or
 * another client sees. Changes that arrive asynchronously are awaited by polling with RunUntil or
 * LiveServer.WaitFor. Each test owns its RunningApp through a using declaration, so the host and
 * server are disposed when the test ends.
 */
namespace Bellanex.Tests.App
{
    using System;
    using System.IO;
    using System.Linq;
    using Android.Content;
    using Android.Support.Design.Widget;
    using Android.Support.V4.View;
    using Android.Views;
    using Android.Webkit;
    using Android.Widget;
    using Bellanex.ChatClient;
    using Bellanex.Client.AndroidClient;
    using Bellanex.Client.AndroidClient.Activities;
    using Bellanex.Client.AndroidClient.Fragments;
    using Bellanex.Client.AndroidClient.Notifications;
    using Bellanex.Interfaces;
    using Bellanex.Tests.Server;
    using Xunit;
    using static Bellanex.Tests.App.Screens;

    /// <summary>
    /// The store page and the "my store" setting, a file shared into the app, a push link opening
    /// its chat, run by the example's host against the server replacement.
    /// </summary>
    [Collection("ViewModelClient")]
    public class StoreShareAndPushTests
    {
        /// <summary>
        /// Starts the host, fills the login form and waits for the Dashboard. The password is
        /// always "pw-" plus the name, so callers must register the account with that password
        /// first.
        /// </summary>
        static Dashboard LogIn(RunningApp app, string name)
        {
            app.Host.Start();
            var login = app.WaitForScreen<AccountLogin>();
            Enter(login, Resource.Id.LoginUsername, name);
            Enter(login, Resource.Id.LoginPassword, "pw-" + name);
            Click(login, Resource.Id.LoginButton);
            return app.WaitForScreen<Dashboard>();
        }

        [Fact]
        public void With_the_accounts_store_enabled_the_Dashboard_shows_the_store_page_after_login()
        {
            using var app = new RunningApp();
            app.Live.Register("gus", "pw-gus", LiveServer.NewMobile());
            // A second connection on the same account turns the store on through the API before
            // the app signs in, so the app has to learn the setting from the server.
            var own = app.Live.NewClient();
            own.Connect("gus", "pw-gus");
            Assert.True(own.AccessPointClient.User.SetStoreVisibilityAsync(StoreVisibility.Enabled).Result.Success);

            var dashboard = LogIn(app, "gus");
            // The setting arrives after login, so the host loop runs until the app's client
            // reports Enabled or the Wait limit passes.
            Assert.True(app.Host.RunUntil(() => Main.Client.GetGlobalStoreVisibility() == StoreVisibility.Enabled, Wait));
            var navigation = dashboard.FindViewById<BottomNavigationView>(Resource.Id.DashboardNavigation);
            Assert.True(navigation.Menu.FindItem(Resource.Id.dashboard_nav_store).IsVisible);
            navigation.SelectedItemId = Resource.Id.dashboard_nav_store;

            var pager = dashboard.FindViewById<ViewPager>(Resource.Id.DashboardPager);
            // Asking the adapter for the fragment at the current page proves that selecting the
            // store tab moved the pager to the store fragment.
            var store = Assert.IsType<DashboardStore>(((Android.Support.V4.App.FragmentPagerAdapter)pager.Adapter).GetItem(pager.CurrentItem));
            var web = store.View.FindViewById<WebView>(Resource.Id.Web);
            Assert.Equal("https://ping.bellanex.com/m", web.Url);
            // The page is requested with the signed-in identity: the uid as decimal text and the
            // session key in Base64.
            Assert.Equal((Main.Client.Uid.ToString(), Convert.ToBase64String(Main.Client.SessionKey)),
                (web.Headers["RENVILIN-User-ID"], web.Headers["RENVILIN-Session-Key"]));
            // While a page loads, the menu offers 停止, and the store acts on it.
            web.WebViewClient.OnPageStarted(web, web.Url, null);
            var stop = MenuItem(dashboard, Resource.Id.dashboard_menu_store_stop);
            Assert.True(stop.IsVisible);
            // OnPageStarted is called by hand to put the page into its loading state. A true
            // result means the dashboard consumed the stop item.
            Assert.True(dashboard.OnOptionsItemSelected(stop));
        }

        [Fact]
        public void The_my_store_setting_sends_the_chosen_visibility()
        {
            using var app = new RunningApp();
            app.Live.Register("hal", "pw-hal", LiveServer.NewMobile());
            var own = app.Live.NewClient();
            own.Connect("hal", "pw-hal");

            var dashboard = LogIn(app, "hal");
            var option = dashboard.FindViewById<View>(Resource.Id.StoreOption);
            Assert.Equal(ViewStates.Visible, option.Visibility);
            var spinner = dashboard.FindViewById<Spinner>(Resource.Id.EnableStore);
            // The spinner must hold exactly these three entries in this order. Index 2, the third,
            // is the one the server should then store as Enabled.
            Assert.Equal(new[] { "关闭", "询问", "开启" }, Enumerable.Range(0, spinner.Adapter.Count).Select(i => spinner.Adapter.GetItem(i).ToString()));
            spinner.SetSelection(2);

            // The server keeps the visibility as a byte, so the enum is cast before comparing.
            LiveServer.WaitFor(() => WebApis.GetMyUserInfo(own.Uid, own.SessionKey).StoreOptions == (byte)StoreVisibility.Enabled);
        }

        [Fact]
        public void A_file_shared_into_the_app_goes_to_recipients_picked_from_both_tabs()
        {
            using var app = new RunningApp();
            app.Live.Register("ivy", "pw-ivy", LiveServer.NewMobile());
            // With credentials stored, Host.Start skips the login screen, so the test waits
            // straight for the Dashboard.
            app.StoreLogin("ivy", "pw-ivy");
            var bob = app.Live.User("bob");
            var cat = app.Live.User("cat");
            app.Host.Start();
            app.WaitForScreen<Dashboard>();
            app.Live.MakeFriends(Main.Client, "bob", bob);
            app.Live.MakeFriends(Main.Client, "cat", cat);
            // cat's message gives cat an entry on ivy's home page. The next line waits for that
            // entry, and the test later picks cat from the conversations tab.
            cat.PostMessageAsync(cat.PreparePostMessage("hi ivy", Main.Client.Uid, UidType.User));
            LiveServer.WaitFor(() => Main.Client.MyHomePage.GetHomePageItems().Any(x => x.TypedID == cat.Uid));

            // A unique name keeps runs apart, and the finally block deletes the file even when an
            // assertion fails.
            var file = Path.Combine(Path.GetTempPath(), "bellanex-share-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllText(file, "a shared file");
            try
            {
                // SetClass routes the SEND intent straight to ShareFileHandler. The subject
                // supplies the name that later appears in bob's message.
                app.Host.Application.StartActivity(new Intent(Intent.ActionSend)
                    .PutExtra(Intent.ExtraStream, Android.Net.Uri.Parse("file://" + file)).PutExtra(Intent.ExtraSubject, "notes.pdf")
                    .SetClass(app.Host.Application, typeof(ShareFileHandler)));
                var share = app.WaitForScreen<ShareFileHandler>();
                var navigation = share.FindViewById<BottomNavigationView>(Resource.Id.RecipientsNavigation);
                var pager = share.FindViewById<ViewPager>(Resource.Id.RecipientsPager);

                navigation.SelectedItemId = Resource.Id.navContacts;
                // The contacts item selects pager page 1 and the conversations item selects page
                // 0.
                Assert.Equal(1, pager.CurrentItem);
                Press(app, share.SupportFragmentManager.Fragments.OfType<SelectContacts>().Single().View, Main.Client.GetUserDisplayName(bob.Uid));
                navigation.SelectedItemId = Resource.Id.navConversations;
                Assert.Equal(0, pager.CurrentItem);
                Press(app, share.SupportFragmentManager.Fragments.OfType<SelectConversations>().Single().View, Main.Client.GetUserDisplayName(cat.Uid));
                Choose(share, Resource.Id.menu_recipients_done);

                Assert.True(app.Host.RunUntil(() => share.IsFinishing, Wait));
                var recipients = share.ResultData.GetStringExtra(SelectRecipients.ResultRecipients);
                // The result must list cat, picked from the conversations tab, before bob, picked
                // from contacts, although bob was picked first.
                Assert.Equal(new[] { cat.Uid, bob.Uid },
                    Newtonsoft.Json.JsonConvert.DeserializeObject<Client.AndroidClient.Models.Recipient[]>(recipients).Select(r => r.Id));
                LiveServer.WaitFor(() => bob.GetSessionMessages(Main.Client.Uid, UidType.User).Any(m => m.Content.Contains("notes.pdf")));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void A_push_link_for_a_received_message_opens_its_chat()
        {
            using var app = new RunningApp();
            app.Live.Register("jon", "pw-jon", LiveServer.NewMobile());
            app.StoreLogin("jon", "pw-jon");
            var bob = app.Live.User("bob");
            app.Host.Start();
            app.WaitForScreen<Dashboard>();

            // As Android hands a VIEW intent to the activity whose filter takes it.
            app.Host.Application.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse($"telnetec://bellanex.com/msg/SessionMessageReceived/{bob.Uid}/0"))
                .SetClass(app.Host.Application, typeof(PushHandler)));

            var chat = app.WaitForScreen<Chat>();
            // The chat must open on bob's user session taken from the link. The -1 defaults make a
            // missing extra fail the comparison.
            Assert.Equal((bob.Uid, (int)UidType.User),
                (chat.Intent.GetLongExtra(Chat.ExtraSessionId, -1), chat.Intent.GetIntExtra(Chat.ExtraSessionType, -1)));
        }
    }
}

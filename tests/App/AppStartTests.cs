/*
 * Runs the app's start-up and first screens against the in-process stub server and checks where
 * they end. Each test builds its own RunningApp, with a fresh server, data folder and assets, and
 * drives it through its real views using the Screens helpers. It then asserts on the current
 * screen, the ordered Shown list, or the server's read-backs for captcha and SMS codes. The tests
 * share the static Main.Client and GlobalConfig, so the "ViewModelClient" collection keeps xUnit
 * from running them in parallel.
 */
namespace Bellanex.Tests.App
{
    using System;
    using System.Linq;
    using Android.Content;
    using Android.Views;
    using Android.Widget;
    using Bellanex.ChatClient;
    using Bellanex.Client.AndroidClient;
    using Bellanex.Client.AndroidClient.Activities;
    using Bellanex.Interfaces;
    using Bellanex.Tests.Server;
    using Xunit;
    using static Bellanex.Tests.App.Screens;

    /// <summary>
    /// The app's first screens, driven through its own views by the example's host against the
    /// server replacement started in this process.
    /// </summary>
    [Collection("ViewModelClient")]
    public class AppStartTests
    {
        [Fact]
        public void Start_without_a_stored_login_ends_on_AccountLogin()
        {
            using var app = new RunningApp();
            app.Host.Start();
            // One second of the host's loop is enough for Splash to pick its next screen.
            app.Host.Run(TimeSpan.FromSeconds(1));

            Assert.IsType<AccountLogin>(app.Host.Current);
            // Shown lists every screen in the order it opened, so exactly these two means Splash
            // went straight to login.
            Assert.Equal(new[] { nameof(Splash), nameof(AccountLogin) }, app.Host.Shown);
        }

        [Fact]
        public void Start_with_a_stored_login_ends_on_Dashboard()
        {
            using var app = new RunningApp();
            // The account is registered on the server first, so StoreLogin can log in and save it
            // for Splash to find.
            app.Live.Register("ann", "pw-ann", LiveServer.NewMobile());
            app.StoreLogin("ann", "pw-ann");

            app.Host.Start();
            app.Host.Run(TimeSpan.FromSeconds(1));

            Assert.IsType<Dashboard>(app.Host.Current);
            Assert.DoesNotContain(nameof(AccountLogin), app.Host.Shown);
        }

        [Fact]
        public void Logging_in_on_AccountLogin_opens_Dashboard()
        {
            using var app = new RunningApp();
            app.Live.Register("ann", "pw-ann", LiveServer.NewMobile());
            app.Host.Start();
            var login = app.WaitForScreen<AccountLogin>();

            // The stub's FindUser matches names without trimming, so reaching Dashboard shows the
            // padding is dropped on the client side.
            Enter(login, Resource.Id.LoginUsername, " ann ");
            Enter(login, Resource.Id.LoginPassword, "pw-ann");
            Click(login, Resource.Id.LoginButton);

            app.WaitForScreen<Dashboard>();
            Assert.True(Main.Client.IsLoginExist());
        }

        [Fact]
        public void An_empty_user_name_is_marked_and_starts_nothing()
        {
            using var app = new RunningApp();
            app.Host.Start();
            var login = app.WaitForScreen<AccountLogin>();
            // The count before the click lets the test prove that no screen opens afterwards.
            var shown = app.Host.Shown.Count;

            Enter(login, Resource.Id.LoginUsername, "   ");
            Enter(login, Resource.Id.LoginPassword, "pw-ann");
            Click(login, Resource.Id.LoginButton);
            app.Host.Run(TimeSpan.FromSeconds(1));

            // A whitespace-only name counts as empty and shows the error on the field itself.
            Assert.Equal(login.GetString(Resource.String.alert_error_empty), login.FindViewById<TextView>(Resource.Id.LoginUsername).Error);
            Assert.Same(login, app.Host.Current);
            Assert.Equal(shown, app.Host.Shown.Count);
            // The button stays enabled, so the user can try again.
            Assert.True(login.FindViewById<View>(Resource.Id.LoginButton).Enabled);
        }

        [Fact]
        public void Signing_up_with_the_SMS_code_fills_in_AccountLogin_and_logs_in()
        {
            using var app = new RunningApp();
            var mobile = LiveServer.NewMobile();
            app.Host.Start();
            Click(app.WaitForScreen<AccountLogin>(), Resource.Id.RegisterButton);
            var register = app.WaitForScreen<AccountRegister>();

            string captcha = null;
            // Waits until the register screen has fetched its captcha, which the server stores
            // under the client's guid in "N" form.
            LiveServer.WaitFor(() => (captcha = app.Live.Server.CaptchaCode(WebApis._guid.ToString("N"))) != null);
            Enter(register, Resource.Id.RegisterUsername, mobile);
            Enter(register, Resource.Id.RegisterCaptcha, captcha);
            Click(register, Resource.Id.RegisterSMSButton);
            LiveServer.WaitFor(() => app.Live.Server.LastSmsCode(mobile) != null);
            // CheckSmsCode accepts only the latest code sent to the number, which is the one read
            // back here.
            Enter(register, Resource.Id.RegisterTFA, app.Live.Server.LastSmsCode(mobile));
            Enter(register, Resource.Id.RegisterPassword, "pw-new");
            Enter(register, Resource.Id.RegisterNickname, "Newcomer");
            Click(register, Resource.Id.RegisterButton);

            app.WaitForScreen<Dashboard>();
            // Skip(2) drops Splash and the first AccountLogin.
            Assert.Equal(new[] { nameof(AccountRegister), nameof(AccountLogin), nameof(Dashboard) }, app.Host.Shown.Skip(2));
            Main.Client.LoadLogin(out var storedName, out var storedPassword, out _, out _);
            // Registering with the mobile number as the name means the stored login is (mobile,
            // password).
            Assert.Equal((mobile, "pw-new"), (storedName, storedPassword));
        }

        [Fact]
        public void A_text_sent_in_Chat_reaches_the_friends_client()
        {
            using var app = new RunningApp();
            var (dashboard, bob) = AnnAndBob(app);
            var chat = OpenChat(app, dashboard, bob);
            // No mention picker in a one-to-one chat: an '@' typed after a space stays as typed.
            var editor = chat.FindViewById<EditText>(Resource.Id.ReplyEditor);
            // The text is appended in pieces, as typing would arrive, so the editor reacts to the
            // '@' on its own.
            editor.EditableText.Append("mail ");
            editor.EditableText.Append("@");
            editor.EditableText.Append("x");
            Assert.Equal("mail @x", editor.Text);
            Enter(chat, Resource.Id.ReplyEditor, "hello bob");
            Click(chat, Resource.Id.ReplySend);

            // The test passes only once bob's own client holds the text in his session with ann.
            LiveServer.WaitFor(() => bob.GetSessionMessages(Main.Client.Uid, UidType.User).Any(m => m.Content == "hello bob"));
        }
    }
}

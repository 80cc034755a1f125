/*
 * Two tests drive the account screens from the app's start against the server replacement, and
 * then read back the login the client stored. The recovery test registers a user and leaves the
 * login unstored, so the app opens on AccountLogin. From there it goes to AccountRecovery and
 * fills in a captcha and an SMS code that it reads back from the server. The change test stores a
 * login first, opens EditAccount from the Dashboard, and saves twice: once with differing new
 * entries, once with matching ones. Both belong to the ViewModelClient collection, so xUnit never
 * runs them in parallel with the other classes sharing Main.Client.
 */
namespace Bellanex.Tests.App
{
    using Android.Support.Design.Widget;
    using Android.Widget;
    using Bellanex.ChatClient;
    using Bellanex.Client.AndroidClient;
    using Bellanex.Client.AndroidClient.Activities;
    using Bellanex.Tests.Server;
    using Xunit;
    using static Bellanex.Tests.App.Screens;

    /// <summary>
    /// The account screens the app starts from its login and dashboard: password recovery with
    /// the SMS code, and the password change of a signed-in account.
    /// </summary>
    [Collection("ViewModelClient")]
    public class AccountScreensTests
    {
        /// <summary>
        /// Sets the EditText wrapped by the TextInputLayout with that id; the EditAccount ids used
        /// below name the layouts, not the fields.
        /// </summary>
        static void EnterIn(Android.App.Activity screen, int id, string text) => screen.FindViewById<TextInputLayout>(id).EditText.Text = text;

        [Fact]
        public void Resetting_the_password_with_the_SMS_code_logs_in_with_the_new_one()
        {
            using var app = new RunningApp();
            // The mobile number is both the name typed into recovery and the name the stored login
            // is expected to hold afterwards, rather than "cat".
            var mobile = LiveServer.NewMobile();
            app.Live.Register("cat", "pw-old", mobile);
            app.Host.Start();
            Click(app.WaitForScreen<AccountLogin>(), Resource.Id.ResetButton);
            var recovery = app.WaitForScreen<AccountRecovery>();

            string captcha = null;
            // WaitFor repeats the lookup until the server has a captcha for the client's guid in
            // "N" form (32 hex digits, no hyphens); the assignment inside the lambda keeps the
            // found code for the next step.
            LiveServer.WaitFor(() => (captcha = app.Live.Server.CaptchaCode(WebApis._guid.ToString("N"))) != null);
            Enter(recovery, Resource.Id.RecoveryUsername, mobile);
            Enter(recovery, Resource.Id.RecoveryCaptcha, captcha);
            Click(recovery, Resource.Id.RecoverySMSButton);
            // An SMS code exists only once the RecoverySMSButton click has reached the server, so
            // it is waited for before being read again.
            LiveServer.WaitFor(() => app.Live.Server.LastSmsCode(mobile) != null);
            Enter(recovery, Resource.Id.RecoveryTFA, app.Live.Server.LastSmsCode(mobile));
            Enter(recovery, Resource.Id.RecoveryPassword, "pw-new");
            Click(recovery, Resource.Id.RecoveryButton);

            app.WaitForScreen<Dashboard>();
            // LoadLogin reads the stored login; only its name and password are compared.
            Main.Client.LoadLogin(out var storedName, out var storedPassword, out _, out _);
            Assert.Equal((mobile, "pw-new"), (storedName, storedPassword));
        }

        [Fact]
        public void A_changed_password_is_kept_in_the_stored_login_once_both_entries_agree()
        {
            using var app = new RunningApp();
            app.Live.Register("dan", "pw-dan", LiveServer.NewMobile());
            // With a stored login before Start, the app goes to the Dashboard without
            // AccountLogin.
            app.StoreLogin("dan", "pw-dan");
            app.Host.Start();
            var dashboard = app.WaitForScreen<Dashboard>();
            // Started from a stored login, the client knows its uid before its session is open.
            LiveServer.WaitFor(() => Main.Client.SessionKey != null);
            dashboard.StartActivity(new Android.Content.Intent(dashboard, typeof(EditAccount)));
            var edit = app.WaitForScreen<EditAccount>();

            EnterIn(edit, Resource.Id.OriginalPassword, "pw-dan");
            EnterIn(edit, Resource.Id.NewPassword, "pw-2");
            // The repeat differs from the new password on purpose, to hit the mismatch check
            // first.
            EnterIn(edit, Resource.Id.NewPasswordRepeat, "pw-3");
            Click(edit, Resource.Id.SaveButton);
            // A mismatch puts the error text on the repeat field's EditText and leaves the screen
            // open.
            Assert.Equal(edit.GetString(Resource.String.alert_error_password_mismatch),
                edit.FindViewById<TextInputLayout>(Resource.Id.NewPasswordRepeat).EditText.Error);
            Assert.False(edit.IsFinishing);

            EnterIn(edit, Resource.Id.NewPasswordRepeat, "pw-2");
            Click(edit, Resource.Id.SaveButton);
            // The screen finishing marks a successful save; RunUntil runs the host until then or
            // until Wait runs out.
            Assert.True(app.Host.RunUntil(() => edit.IsFinishing, Wait));
            Main.Client.LoadLogin(out var storedName, out var storedPassword, out _, out _);
            Assert.Equal(("dan", "pw-2"), (storedName, storedPassword));
        }
    }
}

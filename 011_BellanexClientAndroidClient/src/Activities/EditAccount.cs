/*
 * Checks three password fields in order and stops at the first one that fails, marking that field.
 * A valid entry disables the save button, sends the change from a background task, and on success
 * stores the new password under the saved username. Every outcome returns to the UI thread, which
 * turns the button back on and either closes with a toast or shows a snackbar.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Bellanex.Client.AndroidClient.Utilities;
using NLog;

namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Account and safety: changes the password. The stored login keeps the new password, so the
    /// next start still signs in.
    /// </summary>
    [Activity(Name = "com.bellanex.android.EditAccountActivity", Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EditAccount : AppCompatActivity
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A layout binding that is valid only once it has been built after SetContentView;
        /// SavePassword reads all its fields through it.
        /// </summary>
        private Binding.account_edit R;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.account_edit);
            UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.general_message_account_and_safety);

            // This must follow SetContentView, because the binding looks its views up in the
            // layout that is already set.
            R = new Binding.account_edit(this);
            R.SaveButton.Click += SavePassword;
        }

        private void SavePassword(object sender, EventArgs e)
        {
            UIHelpers.HideKeyboard(this);
            var current = R.OriginalPassword.EditText.Text;
            var password = R.NewPassword.EditText.Text;
            if (string.IsNullOrEmpty(current))
            {
                R.OriginalPassword.EditText.Error = GetString(Resource.String.alert_error_empty);
                return;
            }
            if (string.IsNullOrEmpty(password))
            {
                R.NewPassword.EditText.Error = GetString(Resource.String.alert_error_empty);
                return;
            }
            // The repeat field is compared exactly without trimming, so a trailing space on either
            // side counts as a mismatch.
            if (password != R.NewPasswordRepeat.EditText.Text)
            {
                R.NewPasswordRepeat.EditText.Error = GetString(Resource.String.alert_error_password_mismatch);
                return;
            }

            // Turning the button off stops a second request while one is running; the UI callback
            // below turns it back on in every case.
            R.SaveButton.Enabled = false;
            Task.Run(async () =>
            {
                // It stays false when the call throws, so errors take the same snackbar path as a
                // refusal from the server.
                var changed = false;
                try
                {
                    changed = await Main.Client.ChangeAccountPassword(current, password).ConfigureAwait(false);
                    if (changed)
                    {
                        // Only the username is read back, and the other stored values are
                        // discarded; SaveLogin then writes it with the new password.
                        Main.Client.LoadLogin(out var username, out _, out _, out _);
                        Main.Client.SaveLogin(username, password);
                    }
                }
                catch (Exception ex)
                {
                    Logger?.Error(ex);
                }

                // ConfigureAwait(false) leaves this task on a pool thread, so any view change has
                // to be posted back to the UI thread.
                RunOnUiThread(() =>
                {
                    R.SaveButton.Enabled = true;
                    if (changed)
                    {
                        Toast.MakeText(this, Resource.String.prompt_password_changed, ToastLength.Short).Show();
                        Finish();
                    }
                    else
                    {
                        Snackbar.Make(R.SaveButton, Resource.String.alert_failed, Snackbar.LengthLong).Show();
                    }
                });
            });
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}

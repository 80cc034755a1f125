/*
 * Creates a school or a class, depending on whether the launching intent carries a school id.
 * OnCreate picks the title and the name hint from that id. The confirm menu item calls Create,
 * which checks the name and then calls Main.Client on a worker thread. On success the screen
 * closes; on failure it shows a Snackbar and enables the editor again.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Bellanex.ChatClient;
using Bellanex.Client.AndroidClient.Utilities;
using NLog;

namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Creates a school, or a class of the school given under "ID". A new school opens the school
    /// list again, which Schools closed when it started this screen.
    /// </summary>
    [Activity(Name = "com.bellanex.android.CreateOrganizationActivity", Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CreateOrganization : AppCompatActivity
    {
        /// <summary>
        /// Id of the school that a new class belongs to; when it is absent, a school is created
        /// instead.
        /// </summary>
        public const string ExtraSchoolId = "ID";

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private long schoolId;

        private TextInputLayout OrganizationName => FindViewById<TextInputLayout>(Resource.Id.OrganizationName);

        private ContentLoadingProgressBar OrganizationProgress => FindViewById<ContentLoadingProgressBar>(Resource.Id.OrganizationProgress);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.create_organization);

            // -1: no school given, so a school is created.
            schoolId = Intent.GetLongExtra(ExtraSchoolId, -1);
            // The title and the hint below use the same -1 test, so the labels always match the
            // action that Create will take.
            UIHelpers.EnableNavigableActionBar(SupportActionBar, schoolId == -1 ? Resource.String.title_create_school : Resource.String.title_create_class);
            OrganizationName.Hint = GetString(schoolId == -1 ? Resource.String.name_of_institution : Resource.String.name_of_class);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.generic_confirm, menu);
            // The shared confirm menu also has a search item, which this screen does not use.
            menu.FindItem(Resource.Id.action_search).SetVisible(false);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
                case Resource.Id.action_confirm:
                    Create();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        private void Create()
        {
            UIHelpers.HideKeyboard(this);
            // A name made only of spaces trims to empty and is refused.
            var name = OrganizationName.EditText.Text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                OrganizationName.EditText.Error = GetString(Resource.String.alert_error_empty);
                return;
            }

            // The editor is disabled and the progress is shown while the request runs.
            OrganizationName.Enabled = false;
            OrganizationProgress.Visibility = ViewStates.Visible;
            Task.Run(() =>
            {
                try
                {
                    // The same -1 test as in OnCreate decides which call is made.
                    if (schoolId == -1)
                    {
                        Main.Client.CreateSchool(name);
                        RunOnUiThread(() =>
                        {
                            // The school list is started before this screen finishes, so the user
                            // lands back on it.
                            StartActivity(new Intent(this, typeof(Schools)));
                            Finish();
                        });
                    }
                    else
                    {
                        Main.Client.CreateClass(schoolId, name);
                        // A class only needs this screen to close, which returns the user to
                        // whatever screen started it.
                        RunOnUiThread(Finish);
                    }
                    // Returning skips the re-enable step below, since the screen is closing.
                    return;
                }
                catch (ChatClientException ex)
                {
                    RunOnUiThread(() => Snackbar.Make(OrganizationName, ex.Message, Snackbar.LengthLong).Show());
                }
                catch (Exception ex)
                {
                    Logger?.Error(ex);
                    RunOnUiThread(() => Snackbar.Make(OrganizationName, Resource.String.alert_error_unknown, Snackbar.LengthLong).Show());
                }
                // Reached only after an exception, so the user can correct the name and try again.
                RunOnUiThread(() =>
                {
                    OrganizationName.Enabled = true;
                    OrganizationProgress.Visibility = ViewStates.Invisible;
                });
            });
        }
    }
}

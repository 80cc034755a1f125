/*
 * Shows an about dialog whose title carries the release version and whose body combines a
 * formatted device summary with a tappable privacy policy link. The update button starts an update
 * check on demand. All setup happens in OnCreate, and the only later behavior is the click
 * handler.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Text;
using Android.Text.Method;
using Android.Widget;
using AppHelpers = Bellanex.Client.AndroidClient.Utilities.AppHelpers;
using Android.Support.V4.Content.PM;
using Android.Provider;
using Bellanex.Client.AndroidClient.Spannables;
using Bellanex.Client.AndroidClient.Utilities;
using Android.Views;

namespace Bellanex.Client.AndroidClient.Activities
{
    [Activity(
        Label = "@string/app_name",
        Theme = "@style/Theme.MaterialComponents.Light.Dialog.MinWidth",
        ExcludeFromRecents = true,
        Name = "com.bellanex.android.AboutActivity"
    )]
    public partial class About : AppCompatActivity
    {
        public const string PrivacyPolicy = "https://www.chatapp.example/privacy.txt";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.about_this_app);
            // The version is appended in parentheses after the localized title text.
            Title = GetString(Resource.String.title_about) +
                            " (" + AppHelpers.GetReleaseVersion(this) + ")";

            // The three format arguments are the numeric SDK level, the device model (or a
            // localized unknown value), and the first ten characters of the instance id in upper
            // case.
            var aboutText = new SpannableStringBuilder(GetString(Resource.String.about_hint,
                (int)Build.VERSION.SdkInt,
                Build.Model ?? GetString(Resource.String.unknown_string_value),
                Main.InstanceId?.Substring(0, 10).ToUpperInvariant() ?? "E000000000" //fall back on error code
            ));
            aboutText.Append(System.Environment.NewLine);
            aboutText.Append(System.Environment.NewLine);
            // The start offset is captured before the policy text is appended, so the link span
            // covers only that text and not the blank lines above it.
            var linkStart = aboutText.Length();
            aboutText.Append(GetString(Resource.String.privacy_policy));
            // ExclusiveExclusive keeps text inserted at either end of the span outside the link.
            aboutText.SetSpan(new ClickableLinkSpan(this, PrivacyPolicy),
                linkStart, aboutText.Length(), SpanTypes.ExclusiveExclusive);
            
            AboutApp.SetText(aboutText, TextView.BufferType.Spannable);
            // Without LinkMovementMethod the TextView would not pass taps to the clickable span.
            AboutApp.MovementMethod = LinkMovementMethod.Instance;
            CheckForUpdate.Click += ManualUpdate;
        }

        private void ManualUpdate(object sender, EventArgs e)
        {
            UpdateHelpers.CheckForUpdate(this, true);
        }
    }
}

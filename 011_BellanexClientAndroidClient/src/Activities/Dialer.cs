/*
 * Collects one number from a text field and sends it back when the confirm button is pressed.
 * OnConfirm checks the trimmed text, shows an inline error if it is empty, and otherwise hides the
 * keyboard and returns the number. The action bar's Home item acts as Back, so leaving that way
 * sets no result.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Button;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Views;
using Bellanex.Client.AndroidClient.Utilities;
using Newtonsoft.Json;

namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Entry of one mobile number. It goes back as a JSON list of numbers under "Contacts", the
    /// form the phone book picker returns, so callers read both alike.
    /// </summary>
    [Activity(Name = "com.bellanex.android.DialerActivity", Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Dialer : AppCompatActivity
    {
        /// <summary>
        /// Both properties look the view up again on each access and are valid only after
        /// SetContentView in OnCreate.
        /// </summary>
        private TextInputLayout DialerNumber => FindViewById<TextInputLayout>(Resource.Id.DialerNumber);

        private MaterialButton DialerConfirm => FindViewById<MaterialButton>(Resource.Id.DialerConfirm);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.dialer);
            UIHelpers.EnableNavigableActionBar(SupportActionBar, Resource.String.MobileNumber);

            DialerNumber.Hint = GetString(Resource.String.enter_mobile_numbers);
            DialerConfirm.Click += OnConfirm;
        }

        private void OnConfirm(object sender, EventArgs e)
        {
            // Trimming first makes text of only spaces count as empty, and it strips padding from
            // the number that is returned.
            var number = DialerNumber.EditText.Text.Trim();
            if (string.IsNullOrEmpty(number))
            {
                DialerNumber.EditText.Error = GetString(Resource.String.alert_error_empty);
                return;
            }

            UIHelpers.HideKeyboard(this);
            // The number is wrapped in a one-element list; "  5551234 " goes back as the JSON text
            // ["5551234"].
            SetResult(Result.Ok, new Intent().PutExtra("Contacts", JsonConvert.SerializeObject(new List<string> { number })));
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Back closes the activity without SetResult, so the caller sees Android's default
            // Canceled result.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}

/*
 * Hosts a SublimePicker set up from the caller's options and turns the user's choice into this
 * activity's result. The nested listener holds the activity and is the only way back: cancelling
 * returns Canceled, while a confirmed pick returns Ok with a time built from today's date. Each
 * path sets the result before finishing.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using VikramKakkar.SublimePicker.Helpers;
using VikramKakkar.SublimePicker.Recurrencepicker;

namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Shows the date and time picker set up by the SublimeOptions given under "Options". The
    /// picked time of day goes back under "Start" as the ticks of a DateTime today.
    /// </summary>
    [Activity(Name = "com.bellanex.android.DateTimePickerActivity", Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DateTimePicker : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.date_time_picker);

            // A missing extra, or one that is not a SublimeOptions, makes the cast yield null, so
            // the picker then starts with default options.
            var options = Intent.GetParcelableExtra("Options") as SublimeOptions ?? new SublimeOptions();
            // The listener gets this activity so that its callbacks can set the result and close
            // the screen.
            FindViewById<VikramKakkar.SublimePicker.SublimePicker>(Resource.Id.DateTimePicker)
                .InitializePicker(options, new PickerListener(this));
        }

        private class PickerListener : SublimeListener
        {
            private readonly Activity activity;

            public PickerListener(Activity activity)
            {
                this.activity = activity;
            }

            public override void OnCancelled()
            {
                activity.SetResult(Result.Canceled);
                activity.Finish();
            }

            public override void OnDateTimeRecurrenceSet(VikramKakkar.SublimePicker.SublimePicker sublimeMaterialPicker, SelectedDate selectedDate, int hourOfDay, int minute, SublimeRecurrencePicker.RecurrenceOption recurrenceOption, string recurrenceRule)
            {
                // The pick is added to midnight of today, so the picked date is not used;
                // hourOfDay 14 and minute 30 give 14:30 today.
                var start = DateTime.Today.AddHours(hourOfDay).AddMinutes(minute);
                activity.SetResult(Result.Ok, new Intent().PutExtra("Start", start.Ticks));
                activity.Finish();
            }
        }
    }
}

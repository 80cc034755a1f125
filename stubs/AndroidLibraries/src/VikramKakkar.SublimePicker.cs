// Stand-in for VikramKakkar.SublimePicker (the SublimePicker library's binding): the options handed to
// the date/time picker screen in an Intent (they keep what is set on them), and the picker view with
// its listener. Picking is done by a person on the device's screen: the view keeps the options and
// the listener it is given, and nothing is picked here.
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using VikramKakkar.SublimePicker.Helpers;
using VikramKakkar.SublimePicker.Recurrencepicker;

namespace VikramKakkar.SublimePicker
{
    public class SublimePicker : FrameLayout
    {
        public SublimePicker(Context context) : base(context) { }
        public SublimePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public SublimeOptions Options { get; private set; }

        public SublimeListener Listener { get; private set; }

        public void InitializePicker(SublimeOptions options, SublimeListener listener)
        {
            Options = options;
            Listener = listener;
        }
    }
}

namespace VikramKakkar.SublimePicker.Recurrencepicker
{
    public class SublimeRecurrencePicker : FrameLayout
    {
        public SublimeRecurrencePicker(Context context) : base(context) { }
        public SublimeRecurrencePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public sealed class RecurrenceOption : Java.Lang.Object
        {
            RecurrenceOption(string name) { Name = name; }

            public string Name { get; }

            public override string ToString() => Name;

            public static readonly RecurrenceOption DoesNotRepeat = new RecurrenceOption("DOES_NOT_REPEAT");
        }
    }
}

namespace VikramKakkar.SublimePicker.Helpers
{
    /// <summary>The date or date range picked.</summary>
    public class SelectedDate : Java.Lang.Object
    {
    }

    public abstract class SublimeListener : Java.Lang.Object
    {
        public abstract void OnCancelled();

        public abstract void OnDateTimeRecurrenceSet(SublimePicker sublimeMaterialPicker, SelectedDate selectedDate, int hourOfDay, int minute,
            SublimeRecurrencePicker.RecurrenceOption recurrenceOption, string recurrenceRule);
    }

    public class SublimeOptions : Java.Lang.Object, IParcelable
    {
        public sealed class Picker : Java.Lang.Object
        {
            Picker(string name) { Name = name; }

            public string Name { get; }

            public override string ToString() => Name;

            public static readonly Picker DatePicker = new Picker("DATE_PICKER");
            public static readonly Picker TimePicker = new Picker("TIME_PICKER");
            public static readonly Picker RepeatOptionPicker = new Picker("REPEAT_OPTION_PICKER");
            public static readonly Picker Invalid = new Picker("INVALID");
        }

        public static class DisplayOptions
        {
            public const int DisplayDatePicker = 1;
            public const int DisplayTimePicker = 2;
            public const int DisplayRecurrencePicker = 4;
            public const int DisplayTime = DisplayTimePicker;
        }

        public bool AnimateLayoutChanges { get; private set; }
        public Picker PickerToShow { get; private set; } = Picker.DatePicker;
        public int DisplayOptionsValue { get; private set; } = DisplayOptions.DisplayDatePicker;
        public bool CanPickDateRange { get; private set; }
        public int HourOfDay { get; private set; }
        public int Minute { get; private set; }
        public bool Is24HourView { get; private set; }

        public SublimeOptions SetAnimateLayoutChanges(bool animateLayoutChanges) { AnimateLayoutChanges = animateLayoutChanges; return this; }
        public SublimeOptions SetPickerToShow(Picker picker) { PickerToShow = picker; return this; }
        /// <summary>
        /// Any int is stored as given here, whereas the real setter throws IllegalArgumentException
        /// for a value that is not a valid combination of the display flags.
        /// </summary>
        public SublimeOptions SetDisplayOptions(int displayOptions) { DisplayOptionsValue = displayOptions; return this; }
        public SublimeOptions SetCanPickDateRange(bool canPickDateRange) { CanPickDateRange = canPickDateRange; return this; }

        public SublimeOptions SetTimeParams(int hourOfDay, int minute, bool is24HourView)
        {
            HourOfDay = hourOfDay;
            Minute = minute;
            Is24HourView = is24HourView;
            return this;
        }
    }
}

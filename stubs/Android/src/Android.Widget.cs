// Stand-in for Mono.Android's Android.Widget namespace (android.widget): widgets that keep their text,
// state, adapters and listeners and fire their events when the code performs the action; Toast
// records its text.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Widgets here keep their state in plain properties, with no drawing, measuring or layout, and
    /// layout parameters and many setters only store or drop their values. Text edits reach
    /// ITextWatcher listeners before the matching C# events. Checked and progress changes call the
    /// set listener before the event. All of this runs synchronously inside the setter.
    /// </summary>
    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        Java.Lang.ICharSequence text = new Java.Lang.String("");

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public virtual Java.Lang.ICharSequence TextFormatted
        {
            get => text;
            set => SetText(value);
        }

        public string Text
        {
            get => text?.ToString() ?? "";
            set => SetText(new Java.Lang.String(value ?? ""));
        }

        void SetText(Java.Lang.ICharSequence value)
        {
            var before = text ?? new Java.Lang.String("");
            value = value ?? new Java.Lang.String("");
            EditStarting(0, before.Length(), value.Length());
            if (this is EditText)
            {
                // An edit text holds an editable of its own, so edits made through EditableText reach its watchers.
                var editable = new SpannableStringBuilder(value);
                editable.Owner = this;
                text = editable;
            }
            else text = value;
            EditDone(0, before.Length(), value.Length());
        }

        internal void EditStarting(int start, int count, int after)
        {
            var current = text ?? new Java.Lang.String("");
            foreach (var w in watchers.ToArray()) w.BeforeTextChanged(current, start, count, after);
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(current, start, count, after));
        }

        internal void EditDone(int start, int before, int count)
        {
            var current = text ?? new Java.Lang.String("");
            var editable = current as IEditable ?? new SpannableStringBuilder(current);
            foreach (var w in watchers.ToArray()) w.OnTextChanged(current, start, before, count);
            TextChanged?.Invoke(this, new TextChangedEventArgs(current, start, before, count));
            foreach (var w in watchers.ToArray()) w.AfterTextChanged(editable);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
        }

        public void SetText(string value, BufferType type) => Text = value;
        public void SetText(Java.Lang.ICharSequence value, BufferType type) => TextFormatted = value;
        public void SetText(int resid) => Text = Context.GetString(resid);
        /// <summary>
        /// On an EditText, Android reports an append as an insertion at the old end (start = old
        /// length, before = 0), but here watchers see the whole text replaced from position 0.
        /// </summary>
        public void Append(string value) => Text = Text + value;

        public string Hint { get; set; }
        public Java.Lang.ICharSequence HintFormatted { get => Hint == null ? null : new Java.Lang.String(Hint); set => Hint = value?.ToString(); }
        public void SetHint(int resid) => Hint = Context.GetString(resid);
        public string Error { get; set; }
        public void SetError(string error, Drawable icon) => Error = error;
        public float TextSize { get; set; } = 14f;
        /// <summary>
        /// The unit is ignored and TextSize keeps the raw number, so SetTextSize(Dip, 20) gives 20
        /// here. Android converts the size to pixels, and its TextSize then returns pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
        public int MaxLines { get; set; } = int.MaxValue;
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        /// <summary>
        /// Ignored: Android's SetSingleLine(true) limits the view to one line, but here MaxLines
        /// and the text stay as they were.
        /// </summary>
        public void SetSingleLine(bool singleLine) { }
        public void SetLines(int lines) { }
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }
        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);
        public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();
        public void SetTextColor(Android.Content.Res.ColorStateList colors) => CurrentTextColor = colors?.DefaultColor ?? CurrentTextColor;
        public void SetHintTextColor(Color color) { }
        public void SetTypeface(Typeface tf, TypefaceStyle style) { }
        public Typeface Typeface { get; set; }
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        /// <summary>
        /// Counts newline-separated pieces rather than laid-out lines, so "a\nb" gives 2 and empty
        /// text gives 1. Android counts the lines of its layout, wrapped lines included.
        /// </summary>
        public int LineCount => Text.Split('\n').Length;
        public int Length() => Text.Length;
        public IEditable EditableText
        {
            get
            {
                if (text is IEditable editable) return editable;
                if (!(this is EditText)) return null;
                var owned = new SpannableStringBuilder(text);
                owned.Owner = this;
                text = owned;
                return owned;
            }
        }
        public bool LinksClickable { get; set; }
        public MatchOptions AutoLinkMask { get; set; }
        /// <summary>
        /// Filters are neither kept nor applied, so an InputFilter.LengthFilter set here does not
        /// shorten text as it does on Android.
        /// </summary>
        public IInputFilter[] GetFilters() => new IInputFilter[0];
        public void SetFilters(IInputFilter[] filters) { }

        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => watchers.Remove(watcher);

        /// <summary>Fires EditorAction as the keyboard's action key would.</summary>
        public void OnEditorAction(Android.Views.InputMethods.ImeAction actionCode)
        {
            EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode, null));
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
    }

    [Flags]
    public enum MatchOptions { WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, MapAddresses = 8, All = 15 }

    public class EditText : TextView
    {
        public bool ShowSoftInputOnFocus { get; set; } = true;
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        /// <summary>
        /// Android throws IndexOutOfBoundsException for an index outside the text. Here a larger
        /// index is clamped to the length (9 on "abc" gives 3) and a negative one is kept.
        /// </summary>
        public void SetSelection(int index) { SelectionStart = SelectionEnd = Math.Min(index, Text.Length); }
        public void SetSelection(int start, int stop) { SelectionStart = start; SelectionEnd = stop; }
        public void SelectAll() { SelectionStart = 0; SelectionEnd = Text.Length; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;
        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        IOnCheckedChangeListener listener;

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                listener?.OnCheckedChanged(this, value);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => listener = l;

        public interface IOnCheckedChangeListener : IJavaObject { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>
    /// Toggle and PerformClick here uncheck a checked radio button, while Android's
    /// RadioButton.toggle only ever checks it.
    /// </summary>
    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Drawable Drawable { get; private set; }
        public int ImageResource { get; private set; }
        public Bitmap Bitmap { get; private set; }
        public Android.Net.Uri ImageUri { get; private set; }
        public ScaleType ScaleType { get; private set; }

        public virtual void SetImageResource(int resId) { ImageResource = resId; Drawable = new Drawable(); }
        public virtual void SetImageDrawable(Drawable drawable) { Drawable = drawable; }
        public virtual void SetImageBitmap(Bitmap bm) { Bitmap = bm; Drawable = bm == null ? null : new BitmapDrawable(bm); }
        public virtual void SetImageURI(Android.Net.Uri uri) { ImageUri = uri; Drawable = new Drawable(); }
        public void SetScaleType(ScaleType scaleType) => ScaleType = scaleType;
        public void SetColorFilter(Color color) { }
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
        public void ClearColorFilter() { }
        public Android.Content.Res.ColorStateList ImageTintList { get; set; }
        public bool AdjustViewBounds { get; set; }
    }

    public enum ScaleType { Matrix, FitXy, FitStart, FitCenter, FitEnd, Center, CenterCrop, CenterInside }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Orientation Orientation { get; set; }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public void AddRule(LayoutRules verb) { }
            public void AddRule(LayoutRules verb, int subject) { }
        }
    }

    public enum LayoutRules { AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15, Below = 3, Above = 2, LeftOf = 0, RightOf = 1 }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void FullScroll(FocusSearchDirection direction) { }
        public void ScrollTo(int x, int y) { }
        public void SmoothScrollTo(int x, int y) { }
    }

    public enum FocusSearchDirection { Up = 33, Down = 130, Left = 17, Right = 66 }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Android clamps progress to 0..Max, but here any value is stored, so
        /// IncrementProgressBy(50) from 80 with Max 100 gives 130.
        /// </summary>
        public virtual int Progress { get; set; }
        public virtual int Max { get; set; } = 100;
        public virtual int SecondaryProgress { get; set; }
        public bool Indeterminate { get; set; }
        public void SetProgress(int progress, bool animate) => Progress = progress;
        public void IncrementProgressBy(int diff) => Progress += diff;
    }

    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context) { }
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        IOnSeekBarChangeListener listener;
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        public void SetOnSeekBarChangeListener(IOnSeekBarChangeListener l) => listener = l;

        public override int Progress
        {
            get => base.Progress;
            // Listener and event fire on every set, even when the value is unchanged. Android
            // notifies only when the clamped value changes.
            set
            {
                base.Progress = value;
                listener?.OnProgressChanged(this, value, false);
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, value, false));
            }
        }

        public interface IOnSeekBarChangeListener : IJavaObject
        {
            void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser);
            void OnStartTrackingTouch(SeekBar seekBar);
            void OnStopTrackingTouch(SeekBar seekBar);
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>A toast has no screen here: Show records the text in Toast.Shown.</summary>
    public class Toast : Java.Lang.Object
    {
        public static readonly List<string> Shown = new List<string>();
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => new Toast(text?.ToString());
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId));
        public void Show() { lock (Shown) Shown.Add(text); }
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        public void Cancel() { }
    }
}

namespace Android.Widget
{
    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
    }

    /// <summary>Items shown as their text, as a spinner's android:entries gives them.</summary>
    public class ArrayAdapter : Java.Lang.Object, IAdapter
    {
        readonly IList<string> objects;
        public ArrayAdapter(Context context, int resource, IList<string> objects) { this.objects = objects; }
        public int Count => objects.Count;
        public Java.Lang.Object GetItem(int position) => new Java.Lang.String(objects[position]);
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public const int InvalidPosition = -1;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;
        public event EventHandler<ItemClickEventArgs> ItemClick;

        int selected = InvalidPosition;
        public int SelectedItemPosition => selected;

        /// <summary>Selecting a position fires ItemSelected, as the user's choice would.</summary>
        public virtual void SetSelection(int position)
        {
            if (position == selected) return;
            selected = position;
            // The event is raised at once inside this call, with a null view and the position as
            // id, whereas Android delivers the selection later from its message queue.
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, position));
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class Spinner : AdapterView
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var entries = Android.Content.Res.ResourceLookup.IdOfReference(attrs?.GetAttributeValue(null, "entries"));
            if (entries != 0) Adapter = new ArrayAdapter(context, 0, context.Resources.GetStringArray(entries));
        }
        public IAdapter Adapter { get; set; }
        public void SetSelection(int position, bool animate) => SetSelection(position);
    }
}

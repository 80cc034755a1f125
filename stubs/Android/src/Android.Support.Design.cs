// Stand-in for the Android support design library (Xamarin.Android.Support.Design):
// Android.Support.Design.Widget (BottomNavigationView with its menu, FloatingActionButton,
// TextInputLayout, bottom sheets, Snackbar) and Android.Support.Design.Button.MaterialButton.
// The widgets keep their state; selecting a navigation item fires its event.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    public class BottomNavigationView : FrameLayout
    {
        readonly Menu menu;
        int selectedItemId;

        public BottomNavigationView(Context context) : this(context, null) { }
        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            menu = new Menu(context);
            var menuRef = attrs?.GetAttributeValue(null, "menu");
            var menuId = Android.Content.Res.ResourceLookup.IdOfReference(menuRef);
            if (menuId != 0) new MenuInflater(context).Inflate(menuId, menu);
            if (menu.Size() > 0) selectedItemId = menu.GetItem(0).ItemId;
        }

        public IMenu Menu => menu;

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        /// <summary>Selecting an item fires NavigationItemSelected, as a tap on it would.</summary>
        public int SelectedItemId
        {
            get => selectedItemId;
            set
            {
                var item = menu.FindItem(value);
                if (item == null) return;
                var args = new NavigationItemSelectedEventArgs(true, item);
                NavigationItemSelected?.Invoke(this, args);
                if (args.Handled) selectedItemId = value;
            }
        }

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, menu);
        public Android.Content.Res.ColorStateList ItemIconTintList { get; set; }
        public Android.Content.Res.ColorStateList ItemTextColor { get; set; }
        public int LabelVisibilityMode { get; set; }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }
    }

    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context) { }
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void Show() => Visibility = ViewStates.Visible;
        public void Hide() => Visibility = ViewStates.Gone;
        public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>The EditText inside this layout.</summary>
        public EditText EditText => Find(this);

        static EditText Find(ViewGroup group)
        {
            for (var i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (child is EditText edit) return edit;
                if (child is ViewGroup inner && Find(inner) is EditText found) return found;
            }
            return null;
        }

        /// <summary>
        /// Setting an error here leaves ErrorEnabled as it was, while the library turns error
        /// display on when a non-empty error is set.
        /// </summary>
        public string Error { get; set; }
        public bool ErrorEnabled { get; set; }
        public string Hint { get; set; }
        public bool HintEnabled { get; set; } = true;
        public bool PasswordVisibilityToggleEnabled { get; set; }
        public bool CounterEnabled { get; set; }
        public int CounterMaxLength { get; set; }
    }

    public class TextInputEditText : Android.Support.V7.Widget.AppCompatEditText
    {
        public TextInputEditText(Context context) : base(context) { }
        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class BottomSheetDialog : Android.Support.V7.App.AppCompatDialog
    {
        public BottomSheetDialog(Context context) : base(context) { }
        /// <summary>
        /// The theme argument is ignored.
        /// </summary>
        public BottomSheetDialog(Context context, int theme) : base(context) { }
    }

    public class BottomSheetDialogFragment : Android.Support.V7.App.AppCompatDialogFragment
    {
        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new BottomSheetDialog(Context);
    }

    public class BaseTransientBottomBar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;
    }

    public class BottomSheetBehavior : Java.Lang.Object
    {
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<View, BottomSheetBehavior> behaviours = new System.Runtime.CompilerServices.ConditionalWeakTable<View, BottomSheetBehavior>();

        public const int StateExpanded = 3;
        public const int StateCollapsed = 4;
        public const int StateHidden = 5;
        public bool Hideable { get; set; } = true;
        public int State { get; set; } = StateCollapsed;
        public int PeekHeight { get; set; }
        public bool SkipCollapsed { get; set; }
        /// <summary>
        /// Any view gets a behavior here, created on first call and kept for that view, whereas the
        /// library throws when the view is not a child of a CoordinatorLayout with a bottom sheet
        /// behavior.
        /// </summary>
        public static BottomSheetBehavior From(View view) => behaviours.GetValue(view, _ => new BottomSheetBehavior());
    }

    /// <summary>A snackbar has no screen here: Show records the text in Snackbar.Shown.</summary>
    public class Snackbar : BaseTransientBottomBar
    {
        public static readonly List<string> Shown = new List<string>();

        readonly string text;
        Snackbar(string text) { this.text = text; }

        /// <summary>
        /// The view and duration are ignored; only the text is kept.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration) => new Snackbar(text);
        public static Snackbar Make(View view, int resId, int duration) => new Snackbar(view.Context.GetString(resId));
        /// <summary>
        /// The action and its click handler are dropped, so no action is shown and the handler
        /// never runs.
        /// </summary>
        public Snackbar SetAction(string text, Action<View> clickHandler) => this;
        public Snackbar SetAction(int resId, Action<View> clickHandler) => this;
        public void Show() { lock (Shown) Shown.Add(text); }
        public void Dismiss() { }
    }
}

namespace Android.Support.Design.Button
{
    public class MaterialButton : Android.Support.V7.Widget.AppCompatButton
    {
        public MaterialButton(Context context) : base(context) { }
        public MaterialButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public MaterialButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public Android.Content.Res.ColorStateList IconTint { get; set; }
        public Android.Graphics.Drawables.Drawable Icon { get; set; }
        public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }
    }
}

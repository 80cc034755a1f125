// Stand-in for the support library's Android.Support.V7.App namespace (Xamarin.Android.Support
// .v7.AppCompat): AppCompatActivity, its ActionBar, AppCompat dialogs, and AlertDialog, which keeps its
// buttons' texts and whose buttons' handlers run when the host calls PerformButton.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V7.App
{
    using View = global::Android.Views.View;
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        ActionBar actionBar;

        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The window's own action bar, where the activity's theme gives one (a NoActionBar or dialog theme doesn't).</summary>
        public ActionBar SupportActionBar => actionBar ??= ThemeHasActionBar() ? new ActionBar(null, this) : null;
        /// <summary>
        /// Whether there is an action bar is judged from the theme name in the activity's Activity
        /// attribute, not from the theme's attributes as in AppCompat; a missing attribute or theme
        /// counts as having one.
        /// </summary>
        bool ThemeHasActionBar()
        {
            var theme = (Attribute.GetCustomAttribute(GetType(), typeof(Android.App.ActivityAttribute)) as Android.App.ActivityAttribute)?.Theme ?? "";
            return !theme.Contains("NoActionBar") && !theme.Contains("Dialog");
        }
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) { actionBar = new ActionBar(toolbar, this); }
        public virtual bool OnSupportNavigateUp() { OnBackPressed(); return true; }
        public override MenuInflater MenuInflater => new MenuInflater(this);
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly Android.Support.V7.Widget.Toolbar toolbar;
        readonly Context context;
        string title, subtitle;
        internal ActionBar(Android.Support.V7.Widget.Toolbar toolbar, Context context) { this.toolbar = toolbar; this.context = context; }

        public string Title { get => toolbar != null ? toolbar.Title : title; set { if (toolbar != null) toolbar.Title = value; else title = value; } }
        public string Subtitle { get => toolbar != null ? toolbar.Subtitle : subtitle; set { if (toolbar != null) toolbar.Subtitle = value; else subtitle = value; } }
        public void SetTitle(int resId) => Title = context?.GetString(resId);
        /// <summary>
        /// These display settings are ignored here, unlike AppCompat, where they change what the
        /// bar shows.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayShowHomeEnabled(bool showHome) { }
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
        public void SetHomeAsUpIndicator(int resId) { }
        public void SetHomeAsUpIndicator(Android.Graphics.Drawables.Drawable indicator) { }
        public float Elevation { get; set; }
        public bool IsShowing { get; private set; } = true;
        public void Show() => IsShowing = true;
        public void Hide() => IsShowing = false;
    }

    /// <summary>An alert dialog with no screen: its buttons' handlers run when the code or host calls PerformButton.</summary>
    public class AlertDialog : Android.App.Dialog
    {
        internal string title, message;
        internal readonly EventHandler<DialogClickEventArgs>[] handlers = new EventHandler<DialogClickEventArgs>[3];
        internal readonly string[] buttons = new string[3];

        protected AlertDialog(Context context) : base(context) { }

        public override void SetTitle(string value) => title = value;
        public void SetMessage(string value) => message = value;
        public string Title => title;
        public string Message => message;
        /// <summary>The button's text, or null where the dialog has no such button.</summary>
        public string ButtonText(DialogButtonType which) => buttons[-(int)which - 1];

        public interface IOnClickListener : IDialogInterfaceOnClickListener { }

        public void PerformButton(DialogButtonType which)
        {
            handlers[-(int)which - 1]?.Invoke(this, new DialogClickEventArgs((int)which));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); Context = context; }
            /// <summary>
            /// The theme is ignored here, while AppCompat styles the dialog with it.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context) { }

            public Context Context { get; }

            public Builder SetTitle(string title) { dialog.title = title; return this; }
            public Builder SetTitle(int titleId) { dialog.title = Context.GetString(titleId); return this; }
            public Builder SetMessage(string message) { dialog.message = message; return this; }
            public Builder SetMessage(int messageId) { dialog.message = Context.GetString(messageId); return this; }
            public Builder SetView(View view) { dialog.SetContentView(view); return this; }
            public Builder SetView(int layoutResId) { dialog.SetContentView(layoutResId); return this; }
            /// <summary>
            /// Cancelable and icon are ignored here; in AppCompat they decide whether the dialog
            /// can be canceled and what icon its title shows.
            /// </summary>
            public Builder SetCancelable(bool cancelable) => this;
            public Builder SetIcon(int iconId) => this;
            Builder Button(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.buttons[-(int)which - 1] = text;
                dialog.handlers[-(int)which - 1] = handler;
                return this;
            }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, Context.GetString(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, Context.GetString(textId), handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text, handler);
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, Context.GetString(textId), handler);
            public Builder SetPositiveButton(Java.Lang.ICharSequence text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text?.ToString(), handler);
            public Builder SetNegativeButton(Java.Lang.ICharSequence text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text?.ToString(), handler);
            public Builder SetNeutralButton(Java.Lang.ICharSequence text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text?.ToString(), handler);
            Builder Button(DialogButtonType which, int textId, IDialogInterfaceOnClickListener listener) =>
                Button(which, Context.GetString(textId), listener == null ? (EventHandler<DialogClickEventArgs>)null : (s, e) => listener.OnClick(dialog, e.Which));
            public Builder SetPositiveButton(int textId, IDialogInterfaceOnClickListener listener) => Button(DialogButtonType.Positive, textId, listener);
            public Builder SetNegativeButton(int textId, IDialogInterfaceOnClickListener listener) => Button(DialogButtonType.Negative, textId, listener);
            public Builder SetNeutralButton(int textId, IDialogInterfaceOnClickListener listener) => Button(DialogButtonType.Neutral, textId, listener);
            public Builder SetMessage(Java.Lang.ICharSequence message) { dialog.message = message?.ToString(); return this; }
            public Builder SetTitle(Java.Lang.ICharSequence title) { dialog.title = title?.ToString(); return this; }
            /// <summary>
            /// Each call returns the same dialog here, so later builder calls still change it; in
            /// AppCompat each call builds a new dialog.
            /// </summary>
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }
}

namespace Android.Support.V7.App
{
    using View = global::Android.Views.View;
    public class AppCompatDialog : Android.App.Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
        /// <summary>
        /// The theme is dropped here, unlike AppCompat.
        /// </summary>
        public AppCompatDialog(Context context, int theme) : base(context) { }
    }

    public class AppCompatDialogFragment : Android.Support.V4.App.DialogFragment
    {
        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new AppCompatDialog(Context);
    }
}

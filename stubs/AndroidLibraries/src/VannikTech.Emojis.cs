// Stand-in for VannikTech.Emojis (the Emoji library's binding): emoji are shown as the text's own
// characters, so the text views are the plain AppCompat ones, and the emoji popup keeps only whether
// it is showing and tells its listeners when that changes.
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using VannikTech.Emojis.Listeners;

namespace VannikTech.Emojis
{
    public interface IEmojiProvider
    {
    }

    public static class EmojiManager
    {
        public static IEmojiProvider Provider { get; private set; }

        public static void Install(IEmojiProvider provider) => Provider = provider;
    }

    public class EmojiTextView : AppCompatTextView
    {
        public EmojiTextView(Context context) : base(context) { }
        public EmojiTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class EmojiEditText : AppCompatEditText
    {
        public EmojiEditText(Context context) : base(context) { }
        public EmojiEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class EmojiPopup : Java.Lang.Object
    {
        readonly Builder builder;

        EmojiPopup(Builder builder, EditText editText)
        {
            this.builder = builder;
            EditText = editText;
        }

        public EditText EditText { get; }

        public bool IsShowing { get; private set; }

        public void Toggle()
        {
            if (IsShowing) Dismiss();
            else
            {
                IsShowing = true;
                builder.Shown?.OnEmojiPopupShown();
            }
        }

        public void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            builder.Dismissed?.OnEmojiPopupDismiss();
        }

        public class Builder : Java.Lang.Object
        {
            internal IOnEmojiPopupShownListener Shown;
            internal IOnEmojiPopupDismissListener Dismissed;
            /// <summary>
            /// The two keyboard listeners are stored but never called in this stub, while the real
            /// popup calls them when the soft keyboard opens or closes.
            /// </summary>
            internal IOnSoftKeyboardOpenListener KeyboardOpen;
            internal IOnSoftKeyboardCloseListener KeyboardClose;

            Builder(View rootView) { RootView = rootView; }

            public View RootView { get; }

            public static Builder FromRootView(View rootView) => new Builder(rootView);

            public Builder SetOnEmojiPopupShownListener(IOnEmojiPopupShownListener listener) { Shown = listener; return this; }
            public Builder SetOnEmojiPopupDismissListener(IOnEmojiPopupDismissListener listener) { Dismissed = listener; return this; }
            public Builder SetOnSoftKeyboardOpenListener(IOnSoftKeyboardOpenListener listener) { KeyboardOpen = listener; return this; }
            public Builder SetOnSoftKeyboardCloseListener(IOnSoftKeyboardCloseListener listener) { KeyboardClose = listener; return this; }

            public EmojiPopup Build(EditText editText) => new EmojiPopup(this, editText);
        }
    }
}

namespace VannikTech.Emojis.Google
{
    /// <summary>
    /// Supplies no emoji images in this stub; the real provider gives the Google emoji set that the
    /// emoji views draw.
    /// </summary>
    public class GoogleEmojiProvider : Java.Lang.Object, IEmojiProvider
    {
    }
}

namespace VannikTech.Emojis.Listeners
{
    public interface IOnEmojiPopupShownListener
    {
        void OnEmojiPopupShown();
    }

    public interface IOnEmojiPopupDismissListener
    {
        void OnEmojiPopupDismiss();
    }

    public interface IOnSoftKeyboardOpenListener
    {
        void OnKeyboardOpen(int keyBoardHeight);
    }

    public interface IOnSoftKeyboardCloseListener
    {
        void OnKeyboardClose();
    }
}

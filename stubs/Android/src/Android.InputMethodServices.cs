// Stand-in for Mono.Android's Android.InputMethodServices namespace: the on-screen keyboard view keeps
// its keyboard and listener; nothing is drawn.
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.InputMethodServices
{
    public class Keyboard : Java.Lang.Object
    {
        public Keyboard(Context context, int xmlLayoutResId) { }
        public bool IsShifted { get; private set; }
        public bool SetShifted(bool shiftState) { var changed = IsShifted != shiftState; IsShifted = shiftState; return changed; }
        public IList<Key> Keys { get; } = new List<Key>();

        public class Key : Java.Lang.Object
        {
            public int[] Codes { get; set; } = new int[0];
            public Java.Lang.ICharSequence Label { get; set; }
        }

        public const int KeycodeShift = -1;
        public const int KeycodeModeChange = -2;
        public const int KeycodeCancel = -3;
        public const int KeycodeDone = -4;
        public const int KeycodeDelete = -5;
    }

    public class KeyboardView : View
    {
        public KeyboardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Keyboard Keyboard { get; set; }
        public bool PreviewEnabled { get; set; }
        public IOnKeyboardActionListener OnKeyboardActionListener { get; set; }
        public void InvalidateKey(int keyIndex) { }
        public void InvalidateAllKeys() { }

        public interface IOnKeyboardActionListener : IJavaObject
        {
            void OnKey(Android.Views.Keycode primaryCode, Android.Views.Keycode[] keyCodes);
            void OnPress(Android.Views.Keycode primaryCode);
            void OnRelease(Android.Views.Keycode primaryCode);
            void OnText(Java.Lang.ICharSequence text);
            void SwipeDown();
            void SwipeLeft();
            void SwipeRight();
            void SwipeUp();
        }
    }
}

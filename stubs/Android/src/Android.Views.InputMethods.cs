// Stand-in for Mono.Android's Android.Views.InputMethods and Android.Views.Animations namespaces:
// there is no soft keyboard here, so showing and hiding it do nothing.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.OS;
using Android.Util;

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object { }
}

namespace Android.Views.InputMethods
{
    /// <summary>No soft keyboard here: showing and hiding do nothing.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true;
        public bool ShowSoftInput(View view, ShowFlags flags) => true;
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
        public bool IsAcceptingText => false;
    }

    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    [Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }
    [Flags]
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7, ImeFlagNoFullscreen = 33554432 }

    [Flags]
    public enum ImeFlags { NoFullscreen = 33554432, NoExtractUi = 268435456, NoEnterAction = 1073741824 }
}

// Stand-in for the support library's Android.Support.V7.View.Menu namespace: MenuBuilder and a
// MenuPopupHelper that shows nothing.
using System;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.View.Menu
{
    using View = global::Android.Views.View;
    public class MenuBuilder : Android.Views.Menu
    {
        public MenuBuilder(Context context) : base(context) { }
    }

    /// <summary>Shows a menu builder's items at an anchor: nothing is drawn here.</summary>
    public class MenuPopupHelper : Java.Lang.Object
    {
        public MenuPopupHelper(Context context, MenuBuilder menu, Android.Views.View anchorView) { }
        public MenuPopupHelper(Context context, MenuBuilder menu, Android.Views.View anchorView, bool overflowOnly, int popupStyleAttr, int popupStyleRes) { }
        public int Gravity { get; set; }
        public void SetForceShowIcon(bool forceShowIcon) { }
        public void Show() { }
        public void Dismiss() { }
    }
}

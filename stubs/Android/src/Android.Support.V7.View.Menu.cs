// Stand-in for the support library's Android.Support.V7.View.Menu namespace: MenuBuilder and a
// MenuPopupHelper that shows a popup menu's items as the popup menu itself does.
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
        /// <summary>The popup menu whose menu this is, if any.</summary>
        internal Android.Support.V7.Widget.PopupMenu Popup { get; set; }
    }

    /// <summary>Shows a menu builder's items at an anchor: a popup menu's builder shows (and is pressed) as that popup menu; nothing is drawn here.</summary>
    public class MenuPopupHelper : Java.Lang.Object
    {
        readonly MenuBuilder menu;
        public MenuPopupHelper(Context context, MenuBuilder menu, Android.Views.View anchorView) { this.menu = menu; }
        public MenuPopupHelper(Context context, MenuBuilder menu, Android.Views.View anchorView, bool overflowOnly, int popupStyleAttr, int popupStyleRes) : this(context, menu, anchorView) { }
        public int Gravity { get; set; }
        public void SetForceShowIcon(bool forceShowIcon) { }
        public void Show() => menu.Popup?.Show();
        public void Dismiss() => menu.Popup?.Dismiss();
    }
}

using System;
using Android.Runtime;

namespace Binding {
    /// <summary>
    /// Fluent binding helper for viewing and programmatically accessing views defined
    /// in layout XML file 'item_selectable_rich' (item_selectable_rich.xml).
    /// </summary>
    /// <example>
    /// Activity.SetContentView (Resource.Layout.item_selectable_rich);
    /// var binding = new Binding.item_selectable_rich (Activity);
    /// </example>
    internal sealed class item_selectable_rich : Xamarin.Android.Design.LayoutBinding {
        /// <summary>
        /// Lazy initialized field.
        /// </summary>
        global::Android.Support.Constraints.ConstraintLayout __RichItem;

        /// <summary>
        /// Lazy initialized field.
        /// </summary>
        global::Android.Support.V7.Widget.AppCompatImageView __ItemIcon;

        /// <summary>
        /// Lazy initialized field.
        /// </summary>
        global::Android.Support.V7.Widget.AppCompatTextView __ItemTitle;

        /// <summary>
        /// Lazy initialized field.
        /// </summary>
        global::Android.Support.V7.Widget.AppCompatTextView __ItemBody;

        /// <summary>
        /// Lazy initialized field.
        /// </summary>
        global::Android.Support.V7.Widget.AppCompatCheckBox __ItemCheckBox;

        /// <param name='client'>
        /// The client view which will be searched when you access the view properties.
        /// </param>
        /// <param name='itemNotFoundHandler'>
        /// Used to handle views that are not found in the client.
        /// </param>
        [Preserve (Conditional = true)]
        public item_selectable_rich (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null)
            : base (client, itemNotFoundHandler)
        {
        }

        /// <param name='client'>
        /// The client view which will be searched when you access the view properties.
        /// </param>
        /// <param name='itemNotFoundHandler'>
        /// Used to handle views that are not found in the client.
        /// </param>
        [Preserve (Conditional = true)]
        public item_selectable_rich (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null)
            : base (client, itemNotFoundHandler)
        {
        }
        /// <summary>
        /// Returns the view that was found in the client or, if no matching view
        /// was found, contains a new instance of a dummy default view.
        /// </summary>
        /// <value>Binding helper for resource 'RichItem'.</value>
        public global::Android.Support.Constraints.ConstraintLayout RichItem {
            get {
                // RichItem is typed as a ConstraintLayout; FindView receives its backing field by
                // reference, so the view it resolves can be kept there between reads.
                return FindView (2131296474, ref __RichItem);
            }
        }

        /// <summary>
        /// Returns the view that was found in the client or, if no matching view
        /// was found, contains a new instance of a dummy default view.
        /// </summary>
        /// <value>Binding helper for resource 'ItemIcon'.</value>
        public global::Android.Support.V7.Widget.AppCompatImageView ItemIcon {
            get {
                // ItemIcon, ItemTitle and ItemBody each have their own backing field, so resolving
                // one of them never fills or changes another.
                return FindView (2131296377, ref __ItemIcon);
            }
        }

        /// <summary>
        /// Returns the view that was found in the client or, if no matching view
        /// was found, contains a new instance of a dummy default view.
        /// </summary>
        /// <value>Binding helper for resource 'ItemTitle'.</value>
        public global::Android.Support.V7.Widget.AppCompatTextView ItemTitle {
            get {
                // Typed AppCompatTextView like ItemBody; the two calls differ only in the literal
                // and field passed to FindView, so swapping the literals swaps which text each
                // property returns.
                return FindView (2131296378, ref __ItemTitle);
            }
        }

        /// <summary>
        /// Returns the view that was found in the client or, if no matching view
        /// was found, contains a new instance of a dummy default view.
        /// </summary>
        /// <value>Binding helper for resource 'ItemBody'.</value>
        public global::Android.Support.V7.Widget.AppCompatTextView ItemBody {
            get {
                // No setter exists, so text and state changes go through the returned
                // AppCompatTextView rather than through the binding.
                return FindView (2131296375, ref __ItemBody);
            }
        }

        /// <summary>
        /// Returns the view that was found in the client or, if no matching view
        /// was found, contains a new instance of a dummy default view.
        /// </summary>
        /// <value>Binding helper for resource 'ItemCheckBox'.</value>
        public global::Android.Support.V7.Widget.AppCompatCheckBox ItemCheckBox {
            get {
                // This binding holds no checked state of its own; reading or setting IsChecked
                // means going through the returned AppCompatCheckBox.
                return FindView (2131296376, ref __ItemCheckBox);
            }
        }
    }
}

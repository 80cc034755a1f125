using System;
using Android.Runtime;

namespace Binding {
    /// <summary>
    /// Fluent binding helper for viewing and programmatically accessing views defined
    /// in layout XML file 'simple_header' (simple_header.xml).
    /// </summary>
    /// <example>
    /// Activity.SetContentView (Resource.Layout.simple_header);
    /// var binding = new Binding.simple_header (Activity);
    /// </example>
    internal sealed class simple_header : Xamarin.Android.Design.LayoutBinding {
        /// <summary>
        /// Lazy initialized field.
        /// </summary>
        global::Android.Support.V7.Widget.AppCompatTextView __Content;

        /// <param name='client'>
        /// The client view which will be searched when you access the view properties.
        /// </param>
        /// <param name='itemNotFoundHandler'>
        /// Used to handle views that are not found in the client.
        /// </param>
        [Preserve (Conditional = true)]
        public simple_header (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null)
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
        public simple_header (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null)
            : base (client, itemNotFoundHandler)
        {
        }
        /// <summary>
        /// Returns the view that was found in the client or, if no matching view
        /// was found, contains a new instance of a dummy default view.
        /// </summary>
        /// <value>Binding helper for resource 'Content'.</value>
        public global::Android.Support.V7.Widget.AppCompatTextView Content {
            // Content is the only view this binding exposes, so code needing anything else from
            // the header must look it up outside this class.
            get {
                // FindView gets the backing field by reference, so the text view it resolves can
                // be kept in that field; the property has no setter to overwrite it.
                return FindView (2131296313, ref __Content);
            }
        }
    }
}

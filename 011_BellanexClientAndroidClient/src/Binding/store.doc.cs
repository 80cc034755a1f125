using System;
using Android.Runtime;

namespace Binding {
    /// <summary>
    /// Fluent binding helper for viewing and programmatically accessing views defined
    /// in layout XML file 'store' (store.xml).
    /// </summary>
    /// <example>
    /// Activity.SetContentView (Resource.Layout.store);
    /// var binding = new Binding.store (Activity);
    /// </example>
    internal sealed class store : Xamarin.Android.Design.LayoutBinding {
        /// <summary>
        /// Lazy initialized field.
        /// </summary>
        global::Android.Webkit.WebView __Web;

        /// <param name='client'>
        /// The client view which will be searched when you access the view properties.
        /// </param>
        /// <param name='itemNotFoundHandler'>
        /// Used to handle views that are not found in the client.
        /// </param>
        [Preserve (Conditional = true)]
        public store (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null)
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
        public store (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null)
            : base (client, itemNotFoundHandler)
        {
        }
        /// <summary>
        /// Returns the view that was found in the client or, if no matching view
        /// was found, contains a new instance of a dummy default view.
        /// </summary>
        /// <value>Binding helper for resource 'Web'.</value>
        public global::Android.Webkit.WebView Web {
            // Web is exposed as a plain WebView, so settings and script calls for the store page
            // are made on the returned object.
            get {
                // As with the other bindings, the backing field goes to FindView by reference and
                // nothing else in this class writes to it.
                return FindView (2131296550, ref __Web);
            }
        }
    }
}

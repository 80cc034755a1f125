using System;
using Android.Runtime;

namespace Binding {
    /// <summary>
    /// Fluent binding helper for viewing and programmatically accessing views defined
    /// in layout XML file 'message_received_tinted' (message_received_tinted.xml).
    /// </summary>
    /// <example>
    /// Activity.SetContentView (Resource.Layout.message_received_tinted);
    /// var binding = new Binding.message_received_tinted (Activity);
    /// </example>
    internal sealed class message_received_tinted : Xamarin.Android.Design.LayoutBinding {
        /// <summary>
        /// Lazy initialized field.
        /// </summary>
        global::Android.Support.V7.Widget.AppCompatTextView __message_nickname;

        /// <summary>
        /// Lazy initialized field.
        /// </summary>
        global::Android.Support.V7.Widget.AppCompatImageView __message_profile;

        /// <summary>
        /// Lazy initialized field.
        /// </summary>
        global::VannikTech.Emojis.EmojiTextView __message_content;

        /// <param name='client'>
        /// The client view which will be searched when you access the view properties.
        /// </param>
        /// <param name='itemNotFoundHandler'>
        /// Used to handle views that are not found in the client.
        /// </param>
        [Preserve (Conditional = true)]
        public message_received_tinted (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null)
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
        public message_received_tinted (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null)
            : base (client, itemNotFoundHandler)
        {
        }
        /// <summary>
        /// Returns the view that was found in the client or, if no matching view
        /// was found, contains a new instance of a dummy default view.
        /// </summary>
        /// <value>Binding helper for resource 'message_nickname'.</value>
        public global::Android.Support.V7.Widget.AppCompatTextView message_nickname {
            // Getter only; each of the three views in this binding is held in its own field.
            get {
                // Renaming this property does not change which view is resolved: FindView sees
                // only the literal and the backing field, not the property name.
                return FindView (2131296799, ref __message_nickname);
            }
        }

        /// <summary>
        /// Returns the view that was found in the client or, if no matching view
        /// was found, contains a new instance of a dummy default view.
        /// </summary>
        /// <value>Binding helper for resource 'message_profile'.</value>
        public global::Android.Support.V7.Widget.AppCompatImageView message_profile {
            get {
                // Typed AppCompatImageView, so image setters called on the result act on that
                // widget; the binding keeps no image of its own.
                return FindView (2131296800, ref __message_profile);
            }
        }

        /// <summary>
        /// Returns the view that was found in the client or, if no matching view
        /// was found, contains a new instance of a dummy default view.
        /// </summary>
        /// <value>Binding helper for resource 'message_content'.</value>
        public global::VannikTech.Emojis.EmojiTextView message_content {
            get {
                // The backing field is an EmojiTextView, not an AppCompatTextView like
                // message_nickname, so callers get the emoji view's own members through this
                // property.
                return FindView (2131296797, ref __message_content);
            }
        }
    }
}

using System;
using Android.Runtime;

namespace Binding {
    /// <summary>
    /// Fluent binding helper for viewing and programmatically accessing views defined
    /// in layout XML file 'media_viewer_video' (media_viewer_video.xml).
    /// </summary>
    /// <example>
    /// Activity.SetContentView (Resource.Layout.media_viewer_video);
    /// var binding = new Binding.media_viewer_video (Activity);
    /// </example>
    internal sealed class media_viewer_video : Xamarin.Android.Design.LayoutBinding {
        /// <summary>
        /// Lazy initialized field.
        /// </summary>
        Com.Google.Android.Exoplayer2.UI.PlayerView __VideoPlayerView;

        /// <param name='client'>
        /// The client view which will be searched when you access the view properties.
        /// </param>
        /// <param name='itemNotFoundHandler'>
        /// Used to handle views that are not found in the client.
        /// </param>
        [Preserve (Conditional = true)]
        public media_viewer_video (global::Android.App.Activity client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null)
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
        public media_viewer_video (global::Android.Views.View client, global::Xamarin.Android.Design.OnLayoutItemNotFoundHandler itemNotFoundHandler = null)
            : base (client, itemNotFoundHandler)
        {
        }
        /// <summary>
        /// Returns the view that was found in the client or, if no matching view
        /// was found, contains a new instance of a dummy default view.
        /// </summary>
        /// <value>Binding helper for resource 'VideoPlayerView'.</value>
        public Com.Google.Android.Exoplayer2.UI.PlayerView VideoPlayerView {
            // Read-only property with no setter; the PlayerView can only come from FindView, so
            // callers cannot swap in a different player view through this binding.
            get {
                // The backing field is passed by reference, which lets FindView store the view it
                // resolves there; that field is the only place this class keeps the player view.
                return FindView (2131296544, ref __VideoPlayerView);
            }
        }
    }
}

namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.Chat: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class Chat
    {
        public Android.Widget.LinearLayout ChatLayout => FindViewById<Android.Widget.LinearLayout>(Resource.Id.ChatLayout);

        public Android.Widget.FrameLayout ChatMessages => FindViewById<Android.Widget.FrameLayout>(Resource.Id.ChatMessages);

        public Android.Widget.LinearLayout ChatReplyBar => FindViewById<Android.Widget.LinearLayout>(Resource.Id.ChatReplyBar);

        public Android.Support.V7.Widget.AppCompatTextView ChatBlockedNote => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.ChatBlockedNote);
    }
}

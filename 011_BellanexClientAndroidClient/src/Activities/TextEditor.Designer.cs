namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.preview_editor: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class TextEditor
    {
        public Android.Support.V7.Widget.AppCompatEditText EditBlock => FindViewById<Android.Support.V7.Widget.AppCompatEditText>(Resource.Id.EditBlock);
    }
}

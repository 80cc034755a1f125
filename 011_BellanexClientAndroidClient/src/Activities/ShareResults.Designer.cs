namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.generic_table: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class ShareResults
    {
        public Android.Support.V7.Widget.RecyclerView table_recycler => FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.table_recycler);
    }
}

namespace Bellanex.Client.AndroidClient.Activities
{
    /// <summary>
    /// Layout code-behind of Resource.Layout.search_directory: each view is looked up by its id in the
    /// layout that OnCreate sets. The properties are null before SetContentView has been called.
    /// </summary>
    partial class SearchDirectory
    {
        public Android.Support.Design.Widget.TextInputLayout SearchKeyword => FindViewById<Android.Support.Design.Widget.TextInputLayout>(Resource.Id.SearchKeyword);

        public Android.Support.V7.Widget.RecyclerView SearchResults => FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.SearchResults);

        public Android.Support.V7.Widget.AppCompatTextView SearchResultHeader => FindViewById<Android.Support.V7.Widget.AppCompatTextView>(Resource.Id.SearchResultHeader);
    }
}

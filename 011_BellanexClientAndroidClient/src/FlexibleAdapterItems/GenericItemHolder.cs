using Android.Support.V7.Widget;
using Android.Views;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.ViewHolders;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    /// <summary>
    /// Holder for the item_generic and list_contact rows: an icon, a name and a checkbox that the
    /// selectable items show. The row and the checkbox both go to the FlexibleViewHolder listener,
    /// so a checkbox tap goes through the adapter's click handling.
    /// </summary>
    public class GenericItemHolder : FlexibleViewHolder
    {
        public AppCompatImageView Icon { get; }

        public AppCompatTextView Name { get; }

        public AppCompatCheckBox Checkbox { get; }

        public GenericItemHolder(View view, FlexibleAdapter adapter) : base(view, adapter)
        {
            this.Icon = view.FindViewById<AppCompatImageView>(Resource.Id.Icon);
            this.Name = view.FindViewById<AppCompatTextView>(Resource.Id.Name);
            this.Checkbox = view.FindViewById<AppCompatCheckBox>(Resource.Id.Checkbox);

            this.Checkbox.SetOnClickListener(this);
        }

        public GenericItemHolder(View view, FlexibleAdapter adapter, bool stickyHeader) : base(view, adapter, stickyHeader)
        {
            this.Icon = view.FindViewById<AppCompatImageView>(Resource.Id.Icon);
            this.Name = view.FindViewById<AppCompatTextView>(Resource.Id.Name);
            this.Checkbox = view.FindViewById<AppCompatCheckBox>(Resource.Id.Checkbox);

            this.Checkbox.SetOnClickListener(this);
        }
    }
}

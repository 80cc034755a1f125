using Android.Views;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.ViewHolders;

namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    /// <summary>
    /// Holder for a preference row whose switch forwards its clicks to the adapter.
    /// </summary>
    internal class PreferenceSwitchViewHolder : FlexibleViewHolder
    {
        public Binding.item_preference R;

        // Default constructor.
        // Unless a click listener is not attached to the whole view, 
        // super(view, adapter) constructor must be called in order to attach
        // the click listeners automatically.
        public PreferenceSwitchViewHolder(View view, FlexibleAdapter adapter)
            : base(view, adapter)
        {
            R = new Binding.item_preference(view);
            // The switch needs its own listener; otherwise it consumes the tap and the item click
            // never fires.
            R.SwitchWidget.SetOnClickListener(this);
        }

        // Sticky Headers constructor.
        // All view are already clickable so we have to specify what is important.
        public PreferenceSwitchViewHolder(View view, FlexibleAdapter adapter, bool stickyHeader)
            : base(view, adapter, stickyHeader)
        {
            R = new Binding.item_preference(view);
            R.SwitchWidget.SetOnClickListener(this);
        }
    }
}

/*
 * Lets the user pick recipients from a member list passed in as JSON by the starting activity, in
 * a multi-select list that can be filtered. The adapter is created empty in OnCreate and bound to
 * the recycler in OnCreateView. OnActivityCreated, which runs after OnCreateView, deserializes the
 * "Members" intent extra and fills the adapter. Taps flip each item's IsSelected flag. Recipients
 * converts the flagged items back into recipient models through Recipient.ToModel.
 */
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using DavideSteduto.FlexibleAdapter;
using System.Collections.Generic;
using System.Linq;
using DavideSteduto.FlexibleAdapter.Common;
using Newtonsoft.Json;
using Bellanex.Client.AndroidClient.Models;
using static DavideSteduto.FlexibleAdapter.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;

namespace Bellanex.Client.AndroidClient.Fragments
{
    public class SelectRecipient : Android.Support.V4.App.Fragment, IOnItemClickListener, Android.Support.V7.Widget.SearchView.IOnQueryTextListener
    {
        /// <summary>
        /// Created in OnCreate so it exists before both OnCreateView and OnActivityCreated use it.
        /// </summary>
        private FlexibleAdapter _adapter;

        public FrameLayout LayoutRoot { get; private set; }

        public RecyclerView RecipientsRecycler { get; private set; }

        /// <summary>
        /// Every adapter item must be the adapter-item Recipient type, because the query casts each
        /// one. Each selected item is converted back to the model type the list was built from.
        /// </summary>
        public List<Recipient> Recipients =>
            (from FlexibleAdapterItems.Recipient item in this._adapter.CurrentItems
             where item.IsSelected select FlexibleAdapterItems.Recipient.ToModel(item)).ToList();

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _adapter = new FlexibleAdapter(null, this)
            {
                Mode = SelectableAdapter.Mode.Multi
            };
        }

        public override void OnActivityCreated(Android.OS.Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Requires a "Members" string extra holding a JSON array of recipients; the list is
            // wrapped one-to-one as adapter items.
            var members = JsonConvert.DeserializeObject<List<Recipient>>(Activity.Intent.GetStringExtra("Members"));
            // Runs after the recycler already holds the empty adapter, so the rows appear once
            // this update notifies it.
            this._adapter.UpdateDataSet(members.Select(x => new FlexibleAdapterItems.Recipient(x, true)).ToList(), true);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var root = inflater.Inflate(Resource.Layout.item_recipient_list, container, false);
            BindWidgets(root);

            // With a zero view cache, rows that scroll back into view are rebound and show their
            // current selection.
            this.RecipientsRecycler.SetItemViewCacheSize(0);
            this.RecipientsRecycler.SetLayoutManager(new SmoothScrollLinearLayoutManager(Activity));
            this.RecipientsRecycler.SetAdapter(this._adapter);
            this.RecipientsRecycler.AddItemDecoration(new FlexibleItemDecoration(Activity).WithDefaultDivider());

            return root;
        }

        public bool OnItemClick(View view, int position)
        {
            if (this._adapter.GetItem(position) is FlexibleAdapterItems.Recipient item)
            {
                // The flag on the item is the selection state that Recipients reads;
                // NotifyItemChanged redraws just that row.
                item.IsSelected = !item.IsSelected;
                _adapter.NotifyItemChanged(position);
            }
            return true;
        }

        private void BindWidgets(Android.Views.View view)
        {
            // LayoutRoot is looked up here but used nowhere else in this class.
            this.LayoutRoot = view.FindViewById<FrameLayout>(Resource.Id.frame_layout_root);
            this.RecipientsRecycler = view.FindViewById<RecyclerView>(Resource.Id.recipient_list);
        }

        public bool OnQueryTextChange(string newText)
        {
            Java.Lang.String newFilter = new Java.Lang.String(newText);

            // Filtering runs only for new text and is applied after a 300 ms delay; the Java
            // string form is what the adapter passes on to each item's filter.
            if (this._adapter.HasNewFilter(newFilter))
            {
                this._adapter.SetFilter(newFilter);
                this._adapter.FilterItems(300);
            }
            return true;
        }

        public bool OnQueryTextSubmit(string query)
        {
            // Submit reuses the change handler, so it filters the same way.
            return this.OnQueryTextChange(query);
        }
    }
}

// Stand-in for DavideSteduto.FlexibleAdapter (the FlexibleAdapter library's binding): the item types.
// An item names its layout, makes its view holder from the inflated view and binds it; a header
// heads the items that point at it; a filterable item says whether it matches a filter.
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;

namespace DavideSteduto.FlexibleAdapter.Items
{
    public interface IFlexible : IJavaObject
    {
        bool Enabled { get; set; }
        bool Hidden { get; set; }
        bool Selectable { get; set; }
        bool Draggable { get; set; }
        bool Swipeable { get; set; }
        int LayoutRes { get; }
        int ItemViewType { get; }
        string GetBubbleText(int position);
        Java.Lang.Object CreateViewHolder(View view, FlexibleAdapter adapter);
        void BindViewHolder(FlexibleAdapter adapter, Java.Lang.Object holder, int position, IList<Java.Lang.Object> payloads);
        void UnbindViewHolder(FlexibleAdapter adapter, Java.Lang.Object holder, int position);
    }

    public interface IHeader : IFlexible
    {
    }

    public interface ISectionable : IFlexible
    {
        IHeader Header { get; set; }
    }

    public interface IFilterable : IJavaObject
    {
        bool Filter(Java.Lang.Object constraint);
    }

    public abstract class AbstractFlexibleItem : Java.Lang.Object, IFlexible
    {
        public virtual bool Enabled { get; set; } = true;
        public virtual bool Hidden { get; set; }
        public virtual bool Selectable { get; set; } = true;
        public virtual bool Draggable { get; set; }
        public virtual bool Swipeable { get; set; }

        public abstract int LayoutRes { get; }

        /// <summary>Items of one layout share a view type.</summary>
        public virtual int ItemViewType => LayoutRes;

        public virtual string GetBubbleText(int position) => (position + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);

        public abstract Java.Lang.Object CreateViewHolder(View view, FlexibleAdapter adapter);

        public abstract void BindViewHolder(FlexibleAdapter adapter, Java.Lang.Object holder, int position, IList<Java.Lang.Object> payloads);

        public virtual void UnbindViewHolder(FlexibleAdapter adapter, Java.Lang.Object holder, int position) { }

        /// <summary>The items' own equality, as they override it; the list operations go through it.</summary>
        public new virtual bool Equals(Java.Lang.Object o) => ReferenceEquals(this, o);

        public override bool Equals(object obj) => obj is Java.Lang.Object o && Equals(o);

        public override int GetHashCode() => base.GetHashCode();
    }

    public abstract class AbstractHeaderItem : AbstractFlexibleItem, IHeader
    {
    }

    public abstract class AbstractSectionableItem : AbstractFlexibleItem, ISectionable
    {
        protected AbstractSectionableItem(Java.Lang.Object header)
        {
            Header = header as IHeader;
        }

        public virtual IHeader Header { get; set; }
    }
}

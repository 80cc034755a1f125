/*
 * Backs a FragmentPagerAdapter with a mutable list of fragments. It overrides item ids and
 * positions so that the pager does not reuse stale fragments when fragments at index 2 or 3 are
 * inserted or removed.
 */
using Android.Support.V4.App;
using System.Collections.Generic;
using Android.Support.V4.View;
using Java.Lang;

namespace Bellanex.Client.AndroidClient.Implementations
{
    internal class BottomNavigationAdapter : FragmentPagerAdapter
    {
        private readonly List<Fragment> fragments;

        public BottomNavigationAdapter(FragmentManager manager) : base(manager)
        {
            fragments = new List<Fragment>();
        }

        public BottomNavigationAdapter(FragmentManager manager, params Fragment[] initialFragments) : this(manager)
        {
            fragments.AddRange(initialFragments);
        }

        public override int Count => fragments.Count;

        public override Fragment GetItem(int position) => fragments[position];

        // Fix for Fragment Recreation - https://stackoverflow.com/a/19881320
        public override long GetItemId(int position)
        {
            switch (position)
            {
                case 2:
                    // With four fragments, positions 2 and 3 swap ids (2→3, 3→2); with three
                    // fragments, position 2 keeps id 2.
                    return Count == 3 ? 2 : 3;
                case 3:
                    return 2;
                default:
                    return position;
            }
        }

        // Fix for Fragment Recreation - https://stackoverflow.com/a/19881320
        public override int GetItemPosition(Object fragment)
        {
            var position = fragments.IndexOf(fragment as Fragment);
            // The first two fragments always report PositionUnchanged; a fragment no longer in the
            // list gets PositionNone so the pager drops it, and any other fragment reports its
            // current index.
            if (position == 0 || position == 1) return PositionUnchanged;
            return position == -1 ? PositionNone : position;
        }

        public void AddFragment(Fragment fragment)
        {
            // Unlike Insert and Remove, this does not call NotifyDataSetChanged.
            fragments.Add(fragment);
        }

        public void InsertFragment(int index, Fragment fragment)
        {
            fragments.Insert(index, fragment);
            NotifyDataSetChanged();
        }

        public void RemoveFragment(int index)
        {
            fragments.RemoveAt(index);
            NotifyDataSetChanged();
        }
    }
}

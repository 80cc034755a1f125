/*
 * Serves a fixed list of fragments to a ViewPager, in the order they were given. Each page title
 * is its zero-based index as text.
 */
using Android.Support.V4.App;
using Java.Lang;
using System.Collections.Generic;

namespace Bellanex.Client.AndroidClient.Implementations
{
	public class MediaPagerAdapter : FragmentStatePagerAdapter
	{
		/// <summary>
		/// Filled only by the constructors; nothing adds or removes pages later, so Count stays
		/// fixed.
		/// </summary>
		private readonly List<Android.Support.V4.App.Fragment> fragments = new List<Android.Support.V4.App.Fragment>();

		public MediaPagerAdapter(FragmentManager manager, params Android.Support.V4.App.Fragment[] pages) : base(manager)
		{
			fragments.AddRange(pages);
		}

		public MediaPagerAdapter(FragmentManager manager, IEnumerable<Android.Support.V4.App.Fragment> pages) : base(manager)
		{
			fragments.AddRange(pages);
		}

		public override int Count => fragments.Count;

		public override Android.Support.V4.App.Fragment GetItem(int position)
		{
			return fragments[position];
		}

		public override ICharSequence GetPageTitleFormatted(int position)
		{
			// Titles are the raw position, so the first page is titled "0".
			return new Java.Lang.String(position.ToString());
		}
	}
}

/*
 * Supplies the fast-scroll bubble text for a FlexibleAdapter list: the first character of an
 * item's bubble text, or "-" for extra and unknown items.
 */
using Bellanex.Client.AndroidClient.FlexibleAdapterItems;
using DavideSteduto.FlexibleAdapter;
using DavideSteduto.FlexibleAdapter.Items;
using System.Collections;
using System.Globalization;
using Object = Java.Lang.Object;

namespace Bellanex.Client.AndroidClient.Implementations
{
    internal class FastScrollableAdapter : FlexibleAdapter
    {
        public FastScrollableAdapter(IList items, Object listeners) : base(items, listeners)
        {
        }

        // Based on ArrayAdapter's addBubbleText
        // The only difference is the removal of accent status, since accented characters are a valid surname beginning
        public override string OnCreateBubbleText(int position)
        {
            // A null item matches no type pattern and falls to the default "-".
            var item = GetItem(position);
            switch (item)
            {
                // Checked first, so an ExtraItem gets "-" even if it would also match the next
                // case.
                case ExtraItem _:
                    return @"-";
                case AbstractFlexibleItem _:
                    var fastScrollText = (item as AbstractFlexibleItem).GetBubbleText(position);
                    if (fastScrollText?.Length > 0)
                    {
                        // Only the first character is kept; for example, "Zhang" shows as "Z".
                        return fastScrollText[0].ToString(CultureInfo.InvariantCulture);
                    }

                    // When there is no bubble text, the whole ToString result is shown, not just
                    // its first character.
                    fastScrollText = item.ToString();
                    return fastScrollText?.Length > 0 ? fastScrollText : "-";
                default:
                    return @"-";
            }
        }
    }
}

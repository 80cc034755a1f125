namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    /// <summary>
    /// Base of the rows shown in the item_generic and list_contact layouts that may sit under a
    /// section header.
    /// </summary>
    public abstract class Generic : DavideSteduto.FlexibleAdapter.Items.AbstractSectionableItem
    {
        protected Generic(Java.Lang.Object header) : base(header)
        {
        }
    }
}

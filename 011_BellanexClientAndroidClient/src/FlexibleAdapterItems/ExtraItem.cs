namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    /// <summary>
    /// Fixed action row of an options list: a tinted icon and a caption, told apart in OnItemClick
    /// by CallbackCode. It is the ContactItem row; a row built without a code carries 0.
    /// </summary>
    internal class ExtraItem : ContactItem
    {
        public ExtraItem(int drawableResource, int colorResource, string title, int callbackCode = 0)
            : base(drawableResource, colorResource, title, callbackCode)
        {
        }
    }
}

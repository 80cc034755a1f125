/*
 * Received file-bundle row: it only picks the incoming layout, while parsing and binding come from
 * FileBundleMessage.
 */
namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    using Java.Lang;
    using DavideSteduto.FlexibleAdapter;

    public class FileBundleReceived : FileBundleMessage
    {
        public FileBundleReceived(ChatClient.VM.SQLiteChatMessage message, bool showSender)
            : base(message, showSender)
        {
        }

        public override int LayoutRes => Resource.Layout.item_file_receive;
    }
}

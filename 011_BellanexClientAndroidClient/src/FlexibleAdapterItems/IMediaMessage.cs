namespace Bellanex.Client.AndroidClient.FlexibleAdapterItems
{
    /// <summary>
    /// A chat row that the media gallery can show: single pictures (MediaMessage) and media
    /// bundles (MediaBundleMessage).
    /// </summary>
    public interface IMediaMessage
    {
        string MediaUrl { get; }
    }
}

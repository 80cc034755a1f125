namespace Bellanex.Chat.Common
{
    /// <summary>
    /// CompositedContent values of received messages that the client handles after storing them;
    /// the numbers are those of Bellanex.Interfaces.CompositedMessageType (Zhihui, MediaBundle).
    /// </summary>
    public enum MessageCompositedType : byte
    {
        AnnouncementCreated = 2,
        MediaFileReceived = 4
    }
}

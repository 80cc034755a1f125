namespace Bellanex.Interfaces
{
    /// <summary>
    /// Each member keeps its number, which is what a stored message holds.
    /// </summary>
    public enum MessageStatus
    {
        Read = 0,
        Sending = 1,
        Failed = 2,
        // Sent and confirmed by the server's echo (the app's message list marks it).
        Sent = 3,
        Unread = 4,
        // A local prompt shown in a conversation (a friend request), never sent.
        Promt = 5
    }
}

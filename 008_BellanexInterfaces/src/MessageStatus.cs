namespace Bellanex.Interfaces
{
    /// <summary>
    /// Values are not contiguous: there is no 3, and Unread is 4.
    /// </summary>
    public enum MessageStatus
    {
        Read = 0,
        Sending = 1,
        Failed = 2,
        Unread = 4,
        // A local prompt shown in a conversation (a friend request), never sent.
        Promt = 5
    }
}

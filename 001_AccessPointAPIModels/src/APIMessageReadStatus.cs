namespace AccessPoint.API.Models
{
    /// <summary>
    /// A message's read status, stored in its Status byte.
    /// </summary>
    public enum APIMessageReadStatus : byte
    {
        // A message that came in and is not read yet: MessageStatus.Unread's value.
        Arrived = 4
    }
}

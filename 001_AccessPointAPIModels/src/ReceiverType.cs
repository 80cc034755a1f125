namespace AccessPoint.API.Models
{
    /// <summary>
    /// Cast to the message's receiver and sender type bytes; User is 0, as UidType.User.
    /// </summary>
    public enum ReceiverType : byte
    {
        User = 0
    }

    public enum SenderType : byte
    {
        User = 0
    }
}

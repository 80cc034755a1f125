namespace Bellanex.ChatClient.VM
{
    /// <summary>
    /// AddFriendsRequest.Status as the client stores it: 1 on arrival, 2 once accepted, 3 when
    /// CleanupAddFriendsRequestList lets a request older than 30 days lapse.
    /// </summary>
    public enum AddFriendsRequestStatus
    {
        Pending = 1,
        Accepted = 2,
        Expired = 3
    }
}

/*
 * Holds a friend's long user ID alongside a phone number string.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIAddUserFriend
    {
        public long FriendUserID { get; set; }
        public string PhoneNumber { get; set; }
    }
}

/*
 * Holds a single long friend user ID.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIDeleteUserFriend
    {
        public long FriendUserID { get; set; }
    }
}

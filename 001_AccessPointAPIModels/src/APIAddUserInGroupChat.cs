/*
 * Pairs a group ID and a user ID with a one-byte join type.
 */
namespace AccessPoint.API.Models
{
    public class APIAddUserInGroupChat
    {
        public long GroupID { get; set; }
        public long UserID { get; set; }
        public byte JoinType { get; set; }//GroupChatUser的UserType，member，reviewer，invalid
    }
}

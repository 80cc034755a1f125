/*
 * Pairs a group ID with a user ID, with no join type unlike the add payload.
 */
namespace AccessPoint.API.Models
{
    public class APIRemoveUserInGroupChat
    {
        public long GroupID { get; set; }
        public long UserID { get; set; }
    }
}

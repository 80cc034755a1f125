/*
 * Names a group member by group and user IDs, with an admin flag.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIChangeChatGroupUserPermission
    {
        public long GroupID { get; set; }
        public long UserID { get; set; }
        public bool IsAdmin { get; set; }
    }
}

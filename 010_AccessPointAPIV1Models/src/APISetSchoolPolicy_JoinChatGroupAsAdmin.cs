/*
 * Pairs a long school ID with the admin-only chat group join flag.
 */
namespace AccessPoint.API.V1.Models
{
    public class APISetSchoolPolicy_JoinChatGroupAsAdmin
    {
        public long School_ID { get; set; }
        public bool OnlyAdminCanJoinChatGroup { get; set; }
    }
}

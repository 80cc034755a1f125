/*
 * Holds one flag for whether only admins can join chat groups.
 */
namespace AccessPoint.API.V1.Models
{
    public class APISchoolSettings
    {
        public bool OnlyAdminCanJoinChatGroup { get; set; }
    }
}

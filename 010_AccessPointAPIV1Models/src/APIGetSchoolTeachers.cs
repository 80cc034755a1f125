/*
 * Defines a holder for a school ID and a per-user record with an ID, names, avatar URI, mobile
 * number and a role in the school.
 */
using Bellanex.Models.Common;

namespace AccessPoint.API.V1.Models
{
    public class APIGetSchoolTeachers
    {
        public long School_ID { get; set; }
    }

    public class APIUserInfoInSchool
    {
        /// <summary>
        /// These members are public fields, not properties like the school ID above.
        /// </summary>
        public long Uid;
        public string Name;
        public string DisplayName;
        public string AvatarUri;
        public string MobileNum;
        public UserRoleInSchool UserRoleInSchool;
    }
}

/*
 * Carries a school ID, a user ID, a relationship kind in enum, numeric and string forms, and a
 * remark name.
 */
using AccessPoint.API.Models;

namespace AccessPoint.API.V1.Models
{
    public class APIAddTeacherToSchool
    {
        public long SchoolID { get; set; }
        public long UserID { get; set; }
        /// <summary>
        /// A fresh instance holds 0 here, which matches no defined APIRelationshipVia member.
        /// </summary>
        public APIRelationshipVia Relationship { get; set; }
        public long RelationshipVia { get; set; }
        public string RelationshipViaStr { get; set; }
        public string RemarkName { get; set; }
    }
}

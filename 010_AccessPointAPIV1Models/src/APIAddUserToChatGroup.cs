/*
 * Carries group and user IDs, a relationship kind in enum, numeric and string forms, a byte join
 * type and a remark name.
 */
using AccessPoint.API.Models;

namespace AccessPoint.API.V1.Models
{
    public class APIAddUserToChatGroup
    {
        public long GroupID { get; set; }
        public long UserID { get; set; }
        /// <summary>
        /// Left unset, this enum property stays 0, which matches none of the defined members.
        /// </summary>
        public APIRelationshipVia Relationship { get; set; }
        public long RelationshipVia { get; set; }
        public string RelationshipViaStr { get; set; }
        public byte JoinType { get; set; }
        public string RemarkName { get; set; }
    }
}

/*
 * Describes one receiver: an ID with a byte ID type, a relationship kind in enum, numeric and
 * string forms, and an admin flag.
 */
namespace AccessPoint.API.Models
{
    public class APICreateGroupChatItem
    {
        public long Uid;
        public byte UidType;
        public APIRelationshipVia Relationship;
        public long RelationshipVia;
        public string RelationshipViaStr;
        public bool IsAdmin;
    }
}

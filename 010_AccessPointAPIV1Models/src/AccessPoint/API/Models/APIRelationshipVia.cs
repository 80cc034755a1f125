/*
 * Numbers relationship kinds from 1 to 5, so the default value 0 names no member.
 */
namespace AccessPoint.API.Models
{
    public enum APIRelationshipVia : int
    {
        ChatGroup = 1,
        Message = 2,
        Phone = 3,
        Contact = 4,
        School = 5
    }
}

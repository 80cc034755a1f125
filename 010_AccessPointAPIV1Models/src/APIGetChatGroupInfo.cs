/*
 * Holds a single long group ID.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIGetChatGroupInfo
    {
        public long GroupID { get; set; }
    }
}

/*
 * Pairs an owner school ID with a target school ID, both stored as 64-bit longs.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIAddFriendSchool
    {
        public long Owner_School_ID { get; set; }
        public long Target_School_ID { get; set; }
    }
}

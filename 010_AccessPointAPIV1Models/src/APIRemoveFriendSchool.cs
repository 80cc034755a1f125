/*
 * Pairs an owner school ID with a target school ID.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIRemoveFriendSchool
    {
        public long Owner_School_ID { get; set; }
        public long Target_School_ID { get; set; }
    }
}

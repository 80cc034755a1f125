/*
 * Holds a single long owner school ID.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIQueryFriendSchools
    {
        public long Owner_School_ID { get; set; }
    }
}

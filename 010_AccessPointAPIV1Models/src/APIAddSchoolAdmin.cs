/*
 * Holds a school ID and a user ID as two long properties.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIAddSchoolAdmin
    {
        public long School_ID { get; set; }
        public long User_ID { get; set; }
    }
}

/*
 * Holds a school ID and a user ID as longs.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIRemoveSchoolTeacher
    {
        public long School_ID { get; set; }
        public long User_ID { get; set; }
    }
}

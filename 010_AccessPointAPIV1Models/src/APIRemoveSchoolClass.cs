/*
 * Holds a school ID and a school class ID as longs.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIRemoveSchoolClass
    {
        public long School_ID { get; set; }
        public long School_Class_ID { get; set; }
    }
}

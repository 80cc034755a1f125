/*
 * Holds a single long school ID.
 */
namespace AccessPoint.API.V1.Models
{
    public class SchoolInfo
    {
        public long School_ID { get; set; }
    }
}

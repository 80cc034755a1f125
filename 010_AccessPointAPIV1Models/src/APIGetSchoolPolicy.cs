/*
 * Holds a single long school ID.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIGetSchoolPolicy
    {
        public long School_ID { get; set; }
    }
}

/*
 * Pairs a long school ID with a display name string.
 */
namespace AccessPoint.API.V1.Models
{
    public class APISetSchoolDisplayName
    {
        public long School_ID { get; set; }
        public string DisplayName { get; set; }
    }
}

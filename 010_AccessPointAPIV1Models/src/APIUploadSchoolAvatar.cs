/*
 * Holds a single long school ID.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIUploadSchoolAvatar
    {
        public long School_ID { get; set; }
    }
}

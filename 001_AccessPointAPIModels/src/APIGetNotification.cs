/*
 * Wraps a single notification ID.
 */
namespace AccessPoint.API.Models
{
    public class APIGetNotification
    {
        public long ID { get; set; }
    }
}

/*
 * Wraps a single notification ID, the same shape as APIGetNotification.
 */
namespace AccessPoint.API.Models
{
    public class APIGetNotificationStatus
    {
        public long ID { get; set; }
    }
}

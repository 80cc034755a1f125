/*
 * Pairs a notification ID with a byte status value.
 */
using Bellanex.Interfaces;

namespace AccessPoint.API.Models
{
    public class APIUpdateNotificationStatus
    {
        public long ID { get; set;}
        public byte Status { get; set;}
    }

}

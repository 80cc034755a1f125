/*
 * Pairs a notification ID with its group ID.
 */
using Bellanex.Interfaces;

namespace AccessPoint.API.Models
{
    public class APINotificationInfo
    {
        public long ID;
        public long GroupID;
    }
}

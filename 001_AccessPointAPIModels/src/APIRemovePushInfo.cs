/*
 * Identifies a push registration by provider, device token and platform.
 */
using Bellanex.Interfaces;

namespace AccessPoint.API.Models
{
    public class APIRemovePushInfo
    {
        public string Provider;
        public string DeviceToken;
        public Platform os;
    }
}

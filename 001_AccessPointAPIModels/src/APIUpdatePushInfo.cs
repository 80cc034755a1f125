/*
 * Has the same provider, token and platform fields as APIRemovePushInfo, plus a Devid.
 */
using Bellanex.Interfaces;

namespace AccessPoint.API.Models
{
    public class APIUpdatePushInfo
    {
        public long Devid;
        public string Provider;
        public string DeviceToken;
        public Platform os;
    }
}

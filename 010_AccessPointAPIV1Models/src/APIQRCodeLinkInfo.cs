/*
 * Pairs an app link string with a long expire time.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIQRCodeLinkInfo
    {
        public string AppLink { get; set; }
        public long ExpireTime { get; set; }
    }
}

/*
 * Holds prefix and link ID strings plus a long level.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIGetAppLinkData
    {
        public string Prefix { get; set; }
        public string LinkID { get; set; }
        public long Level { get; set; }
    }
}

/*
 * Pairs a long chat group ID with a link ID string.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIJoinGroupByAppLink
    {
        public long ChatGroupID { get; set; }
        public string LinkID { get; set; }
    }
}

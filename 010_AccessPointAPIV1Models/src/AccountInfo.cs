/*
 * Pairs a long user ID with a name string.
 */
namespace AccessPoint.API.V1.Models
{
    public class AccountInfo
    {
        public long UserID { get; set; }
        public string Name { get; set; }
    }
}

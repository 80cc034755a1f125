/*
 * Holds a single username string.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIGetSchoolsForRouting
    {
        public string Username { get; set; }
    }
}

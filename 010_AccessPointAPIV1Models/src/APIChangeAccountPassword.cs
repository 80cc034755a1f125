/*
 * Holds an old and a new password as two plain strings.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIChangeAccountPassword
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}

/*
 * Holds a single avatar URI string as a public field.
 */
namespace AccessPoint.API.Models
{
    public class APIAvatarInfo
    {
        public string AvatarUri;
    }
}

/*
 * Carries a group ID together with a display name string.
 */
namespace AccessPoint.API.Models
{
    public class APIChatGroupSetDisplayName
    {
        public long Gid;
        public string DisplayName;
    }
}

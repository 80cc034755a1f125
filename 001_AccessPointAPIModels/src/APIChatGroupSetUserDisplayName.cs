/*
 * Carries a group ID and a display name string, the same two fields as APIChatGroupSetDisplayName.
 */
namespace AccessPoint.API.Models
{
    public class APIChatGroupSetUserDisplayName
    {
        public long Gid;
        public string DisplayName;
    }
}

/*
 * Pairs a user ID with a display name string.
 */
namespace AccessPoint.API.Models
{
    public class APIUpdateUserDisplayName
    {
        public long Uid;
        public string DisplayName;
    }
}

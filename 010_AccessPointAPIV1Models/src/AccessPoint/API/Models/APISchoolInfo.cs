/*
 * Holds school ID, name, avatar, display name and a byte of store options as public fields.
 */
namespace AccessPoint.API.Models
{
    public class APISchoolInfo
    {
        public long School_ID;
        public string Name;
        public string Avatar;
        public string DisplayName;
        public byte StoreOptions;
    }
}

/*
 * Describes a class with its school ID, name, group chat ID and avatar URI.
 */
namespace AccessPoint.API.Models
{
    public class APIRespClassInfo
    {
        public long ClassID;
        public long School_ID;
        public string ClassName;
        public long GroupChatID;
        public string AvatarUri;
    }
}

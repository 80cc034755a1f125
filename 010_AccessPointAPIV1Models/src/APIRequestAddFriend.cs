/*
 * Holds user name, phone, remark name and intro strings as public fields.
 */
namespace AccessPoint.API.V1.Models
{
    public class APIRequestAddFriend
    {
        public string UserName;
        public string Phone;
        public string RemarkName;
        public string Intro;
    }
}

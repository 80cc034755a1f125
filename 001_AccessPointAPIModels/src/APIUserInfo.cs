/*
 * User details: ID, name, display name, avatar URI, a group nickname, mobile number, a byte admin
 * flag and an optional store options byte.
 */
using Bellanex;

namespace AccessPoint.API.Models
{
    public class APIUserInfo
    {
        public long Uid;
        public string Name;
        public string DisplayName;
        public string AvatarUri;
        public string NickNameInGroupChat;	    //只有在和本人一个群组的情况下客户端才有必要访问此字段
        public string MobileNum;
        public byte IsAdmin;                 //for teacher, is admin
        public byte? StoreOptions;	          //for course
    }
}

/*
 * Describes a school with its ID, the user's roles there, a display name and a store options byte.
 */
using Bellanex.Models.Common;

namespace AccessPoint.API.Models
{
    public class APISchool
    {
        public long SchoolID;
        public UserRoleInSchool Roles;
        public string DisplayName;
        public byte StoreOptions;         // 仅返回资料库上传文件数大于1的合作学校
    }
}

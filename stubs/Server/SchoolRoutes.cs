// Stand-in for the school's HTTP API: schools, their classes (each with its class group),
// teachers and admins, policies, friend schools, avatars and QR links
// (api/School/... and /api/v1.0/School/...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AccessPoint.API.Models;
using AccessPoint.API.V1.Models;
using Bellanex.Interfaces;
using Bellanex.Models.Common;

namespace Bellanex.StubServer
{
    public static class SchoolRoutes
    {
        public static void Map(Http http, Store s, ServerHandle server)
        {
            http.Legacy("api/School/CreateSchool", c =>
            {
                var name = c.Arg<string>();
                if (string.IsNullOrWhiteSpace(name)) throw new ApiError(30, "请输入学校名称");
                var school = new School { Id = s.NewId(), Name = name, DisplayName = name };
                school.Staff[c.Me.Uid] = UserRoleInSchool.Teacher | UserRoleInSchool.Administrator;
                s.Schools[school.Id] = school;
                s.SelfStatus(c.Me.Uid, Notices.SchoolListUpdated);
                return school.Id;
            });
            http.Legacy("api/Account/GetSchoolList", c => s.Schools.Values.Where(x => x.Staff.ContainsKey(c.Me.Uid)).Select(x => new APISchool
            {
                SchoolID = x.Id,
                Roles = x.Staff[c.Me.Uid],
                DisplayName = x.DisplayName,
                StoreOptions = x.StoreOptions
            }).ToList());
            http.Legacy("api/School/GetClassList", c => Staff(s, c, c.Arg<long>()).Classes.Select(id => ClassInfo(s, s.Classes[id])).ToList());
            http.Legacy("api/School/CreateClass", c =>
            {
                var req = c.Arg<APIReqCreateClass>();
                var school = Admin(s, c, req.SchoolID);
                if (string.IsNullOrWhiteSpace(req.ClassName)) throw new ApiError(31, "请输入班级名");
                var cls = new SchoolClass { Id = s.NewId(), SchoolId = school.Id, Name = req.ClassName };
                var g = s.CreateGroup(c.Me.Uid, req.ClassName, ChatGroupType.ChatGroup_SchoolClass, school.Id, cls.Id);
                cls.GroupId = g.Gid;
                s.Classes[cls.Id] = cls;
                school.Classes.Add(cls.Id);
                return ClassInfo(s, cls);
            });
            http.V1("POST", "School/RemoveClass", c =>
            {
                var req = c.Arg<APIRemoveSchoolClass>();
                var school = Admin(s, c, req.School_ID);
                if (!school.Classes.Remove(req.School_Class_ID)) throw new ApiError(32, "班级不存在");
                var cls = s.Classes[req.School_Class_ID];
                s.Classes.Remove(cls.Id);
                if (s.Groups.TryGetValue(cls.GroupId, out var g))
                {
                    g.Closed = true;
                    s.Notify(g.Members.Keys, g.Gid, UidType.GroupChat, g.Gid, UidType.GroupChat, (long)SystemNotificationType.StatusUpdated, Notices.GroupRemoved, g.Gid.ToString());
                }
                return null;
            });
            http.Legacy("api/School/GetTeacherList", c =>
            {
                var school = Staff(s, c, c.Arg<long>());
                return school.Staff.Select(p =>
                {
                    var info = s.UserInfo(s.Users[p.Key]);
                    info.IsAdmin = (byte)(p.Value.HasFlag(UserRoleInSchool.Administrator) ? 1 : 0);
                    return info;
                }).ToList();
            });
            http.V1("POST", "School/GetTeachers", c =>
            {
                var school = Staff(s, c, c.Arg<APIGetSchoolTeachers>().School_ID);
                return school.Staff.Select(p =>
                {
                    var u = s.Users[p.Key];
                    school.RemarkNames.TryGetValue(u.Uid, out var remark);
                    return new APIUserInfoInSchool { Uid = u.Uid, Name = u.Name, DisplayName = remark ?? u.DisplayName, AvatarUri = u.AvatarUri, MobileNum = u.MobileNum, UserRoleInSchool = p.Value };
                }).ToArray();
            });
            http.Legacy("api/School/AddTeachers", c =>
            {
                var req = c.Arg<APIReqAddTeachers>();
                var school = Admin(s, c, req.SchoolID);
                foreach (var uid in req.Ids ?? new List<long>()) AddTeacher(s, school, s.GetUser(uid).Uid, null);
                return null;
            });
            http.V1("POST", "School/AddTeacher", c =>
            {
                var req = c.Arg<APIAddTeacherToSchool>();
                var school = Admin(s, c, req.SchoolID);
                long uid;
                if (req.UserID == 0)
                    uid = s.Users.Values.FirstOrDefault(u => u.MobileNum == req.RelationshipViaStr)?.Uid ?? throw new ApiError(9, "此手机号尚未注册", "PhoneNumberNotRegistered");
                else if (req.Relationship == APIRelationshipVia.Contact && !c.Me.Friends.ContainsKey(req.UserID))
                    throw new ApiError(12, "对方不是您的好友");
                else
                    uid = s.GetUser(req.UserID).Uid;
                AddTeacher(s, school, uid, req.RemarkName);
                return null;
            });
            http.Legacy("api/School/SearchUserInfo", c =>
            {
                var req = c.Arg<APIRequestSearchUsers>();
                var school = Staff(s, c, req.School_ID);
                var q = req.query_string ?? "";
                return school.Staff.Keys.Select(uid => s.Users[uid])
                    .Where(u => u.Name.Contains(q, StringComparison.OrdinalIgnoreCase) || (u.DisplayName ?? "").Contains(q) || u.MobileNum == q
                                || (school.RemarkNames.TryGetValue(u.Uid, out var r) && r.Contains(q)))
                    .Select(u => s.UserInfo(u)).ToList();
            });
            http.V1("POST", "School/RemoveTeacher", c =>
            {
                var req = c.Arg<APIRemoveSchoolTeacher>();
                var school = Admin(s, c, req.School_ID);
                if (!school.Staff.Remove(req.User_ID)) throw new ApiError(33, "对方不是本校教师");
                school.RemarkNames.Remove(req.User_ID);
                s.SelfStatus(req.User_ID, Notices.SchoolListUpdated);
                return null;
            });
            http.V1("POST", "School/AddAdmin", c => SetAdmin(s, c, c.Arg<APIAddSchoolAdmin>().School_ID, c.Arg<APIAddSchoolAdmin>().User_ID, true));
            http.V1("POST", "School/RemoveAdmin", c => SetAdmin(s, c, c.Arg<APIRemoveSchoolAdmin>().School_ID, c.Arg<APIRemoveSchoolAdmin>().User_ID, false));

            http.V1("POST", "School/GetInfo", c => Info(Find(s, c.Arg<APIGetSchoolInfo>().School_ID)));
            http.V1("POST", "School/GetPolicy", c => new APISchoolSettings { OnlyAdminCanJoinChatGroup = Staff(s, c, c.Arg<APIGetSchoolPolicy>().School_ID).OnlyAdminCanJoinChatGroup });
            http.V1("POST", "School/SetPolicy/JoinChatGroupAsAdmin", c =>
            {
                var req = c.Arg<APISetSchoolPolicy_JoinChatGroupAsAdmin>();
                Admin(s, c, req.School_ID).OnlyAdminCanJoinChatGroup = req.OnlyAdminCanJoinChatGroup;
                return null;
            });
            http.V1("POST", "School/SetDisplayName", c =>
            {
                var req = c.Arg<APISetSchoolDisplayName>();
                if (string.IsNullOrWhiteSpace(req.DisplayName)) throw new ApiError(30, "请输入学校名称");
                var school = Admin(s, c, req.School_ID);
                school.DisplayName = req.DisplayName;
                foreach (var uid in school.Staff.Keys) s.SelfStatus(uid, Notices.SchoolListUpdated);
                return null;
            });
            http.V1("POST", "School/SetStoreOptions", c =>
            {
                var req = c.Arg<APISetSchoolStoreOptions>();
                Admin(s, c, req.School_ID).StoreOptions = req.StoreOptions;
                return null;
            });
            http.V1("POST", "School/QueryFriendSchools", c => Staff(s, c, c.Arg<APIQueryFriendSchools>().Owner_School_ID).FriendSchools
                .Where(s.Schools.ContainsKey).Select(id => Info(s.Schools[id])).ToList());
            http.V1("POST", "School/AddFriendSchool", c =>
            {
                var req = c.Arg<APIAddFriendSchool>();
                var school = Admin(s, c, req.Owner_School_ID);
                if (req.Target_School_ID == school.Id) throw new ApiError(34, "不能添加本校");
                Find(s, req.Target_School_ID);
                school.FriendSchools.Add(req.Target_School_ID);
                return null;
            });
            http.V1("POST", "School/RemoveFriendSchool", c =>
            {
                var req = c.Arg<APIRemoveFriendSchool>();
                if (!Admin(s, c, req.Owner_School_ID).FriendSchools.Remove(req.Target_School_ID)) throw new ApiError(35, "不是合作学校");
                return null;
            });
            http.V1("GET", "School/GetQRCodeLink/{sid}", c => s.NewAppLink("o", Find(s, long.Parse(c.Route("sid"))).Id, c.Me.Uid));
            http.V1("POST", "Avatar/UploadSchoolAvatar", c =>
            {
                var school = Admin(s, c, c.Arg<APIUploadSchoolAvatar>().School_ID);
                var path = $"o{school.Id}/{Guid.NewGuid():N}{Path.GetExtension(c.File?.FileName ?? "")}";
                s.Blobs["media/" + path] = new StoredFile { Path = path, Data = c.FileBytes(), Owner = c.Me.Uid };
                school.Avatar = server.MediaUri(path);
                return new APIAvatarInfo { AvatarUri = school.Avatar };
            });
        }

        static void AddTeacher(Store s, School school, long uid, string remark)
        {
            if (!school.Staff.ContainsKey(uid)) school.Staff[uid] = UserRoleInSchool.Teacher;
            if (!string.IsNullOrEmpty(remark)) school.RemarkNames[uid] = remark;
            s.SelfStatus(uid, Notices.SchoolListUpdated);
        }

        static object SetAdmin(Store s, Call c, long schoolId, long uid, bool admin)
        {
            var school = Admin(s, c, schoolId);
            if (!school.Staff.TryGetValue(uid, out var roles)) throw new ApiError(33, "对方不是本校教师");
            if (!admin && school.Staff.Count(p => p.Value.HasFlag(UserRoleInSchool.Administrator)) == 1 && roles.HasFlag(UserRoleInSchool.Administrator))
                throw new ApiError(36, "学校至少需要一位管理员");
            school.Staff[uid] = admin ? roles | UserRoleInSchool.Administrator : roles & ~UserRoleInSchool.Administrator;
            s.SelfStatus(uid, Notices.SchoolListUpdated);
            return null;
        }

        static APIRespClassInfo ClassInfo(Store s, SchoolClass cls) => new APIRespClassInfo
        {
            ClassID = cls.Id,
            School_ID = cls.SchoolId,
            ClassName = cls.Name,
            GroupChatID = cls.GroupId,
            AvatarUri = s.Groups.TryGetValue(cls.GroupId, out var g) ? g.Avatar : null
        };

        public static APISchoolInfo Info(School x) => new APISchoolInfo { School_ID = x.Id, Name = x.Name, Avatar = x.Avatar, DisplayName = x.DisplayName, StoreOptions = x.StoreOptions };

        static School Find(Store s, long id) => s.Schools.TryGetValue(id, out var x) ? x : throw new ApiError(37, "学校不存在");

        static School Staff(Store s, Call c, long id)
        {
            var school = Find(s, id);
            if (!school.Staff.ContainsKey(c.Me.Uid)) throw new ApiError(38, "您不是本校教师", "NoPermission");
            return school;
        }

        static School Admin(Store s, Call c, long id)
        {
            var school = Staff(s, c, id);
            if (!school.Staff[c.Me.Uid].HasFlag(UserRoleInSchool.Administrator)) throw new ApiError(39, "只有学校管理员可以进行此操作", "NoPermission");
            return school;
        }
    }
}

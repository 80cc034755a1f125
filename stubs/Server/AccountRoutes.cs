// Stand-in for the school's HTTP API: accounts (captcha, SMS codes, register, passwords,
// profile, push tokens, badge, avatars, the app's error report), friends and user figures,
// in the legacy form (api/Account/...) and the v1 form (/api/v1.0/...).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AccessPoint.API.Models;
using AccessPoint.API.V1.Models;
using Bellanex.Interfaces;
using Bellanex.MessageTypes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Bellanex.StubServer
{
    public static class AccountRoutes
    {
        public static void Map(WebApplication app, Http http, Store s, ServerHandle server)
        {
            // Captcha picture for a guid; the code it shows is checked by the SMS requests.
            app.MapGet("/account/captcha/{guid}", async ctx =>
            {
                byte[] image;
                lock (s.Sync) image = s.CaptchaFor(ctx.Request.RouteValues["guid"]?.ToString(), out _);
                await Http.WriteBytes(ctx, image, "image/bmp");
            });
            http.V1("GET", "Captcha/{guid}", c => new BinaryReply { Data = s.CaptchaFor(c.Route("guid"), out _), ContentType = "image/bmp" }, auth: false);

            http.Legacy("api/Account/SendRegisterSMS", c =>
            {
                var req = c.Arg<SendRegisterSMSModel>();
                SendRegisterCode(s, req.Guid, req.CaptchaValue, req.MobileNumber);
                return null;
            }, auth: false);
            http.V1("POST", "SendVerifyCode/RegisterAccount", c =>
            {
                var req = c.Arg<APISendPhoneVerifyCode>();
                SendRegisterCode(s, req.Guid, req.Captcha, req.Phone);
                return null;
            }, auth: false);
            http.Legacy("api/Account/SendResetPasswordSMS", c =>
            {
                var req = c.Arg<SendResetPasswordSMSModel>();
                SendResetCode(s, req.Guid, req.CaptchaValue, req.MobileNumber);
                return null;
            }, auth: false);
            http.V1("POST", "SendVerifyCode/ResetPassword", c =>
            {
                var req = c.Arg<APISendPhoneVerifyCode>();
                SendResetCode(s, req.Guid, req.Captcha, req.Phone);
                return null;
            }, auth: false);

            http.Legacy("api/Account/Register", c =>
            {
                var req = c.Arg<APIRegisterViewModels>();
                if (req.Password != req.ConfirmPassword) throw new ApiError(3, "两次输入的密码不一致");
                s.CheckSmsCode(req.MobileNum, req.MobileCode);
                return s.Register(req.Name, req.MobileNum, req.Password, null).Uid;
            }, auth: false);
            http.Legacy("api/Account/ResetPassword", c =>
            {
                var req = c.Arg<APIResetPasswordViewModels>();
                if (req.Password != req.ConfirmPassword) throw new ApiError(3, "两次输入的密码不一致");
                var user = s.Users.Values.FirstOrDefault(u => u.MobileNum == req.MobileNum) ?? throw new ApiError(5, "手机号尚未注册");
                s.CheckSmsCode(req.MobileNum, req.MobileCode);
                s.SetPassword(user, req.Password);
                return null;
            }, auth: false);
            http.V1("POST", "User/ChangePassword", c =>
            {
                var req = c.Arg<APIChangeAccountPassword>();
                if (s.CheckLogin(c.Me.Name, req.OldPassword) == null) throw new ApiError(6, "原密码不正确");
                s.SetPassword(c.Me, req.NewPassword);
                return null;
            });

            http.Legacy("api/Account/GetUserInfo", c => s.UserInfo(c.Me));
            http.V1("POST", "User/GetProfile", c => s.UserInfo(s.GetUser(c.Arg<APIGetUserProfile>().Uid)));
            http.Legacy("api/Account/GetUsersInfo", c =>
            {
                var req = c.Arg<APIReqGetUsersInfo>();
                if (req.RouteBy == APIRelationshipVia.ChatGroup)
                {
                    // The members of a group the caller belongs to.
                    if (!s.Groups.TryGetValue(req.Id, out var g) || !g.Members.ContainsKey(c.Me.Uid)) throw new ApiError(7, "您不在此群聊中");
                    return g.Members.Keys.Select(uid => s.UserInfo(s.Users[uid], g.Gid)).ToList();
                }
                // Sender and receiver of a message the caller can see.
                var m = s.FindMessage(c.Me.Uid, req.Id) ?? throw new ApiError(8, "消息不存在");
                var ids = new List<long> { m.SenderID };
                if (m.ReceiverType == (byte)UidType.User) ids.Add(m.ReceiverID);
                long? gid = m.ReceiverType == (byte)UidType.GroupChat ? m.ReceiverID : (long?)null;
                return ids.Distinct().Where(s.Users.ContainsKey).Select(uid => s.UserInfo(s.Users[uid], gid)).ToList();
            });
            http.Legacy("api/Account/UpdateUserDisplayName", c =>
            {
                var req = c.Arg<APIUpdateUserDisplayName>();
                if (string.IsNullOrWhiteSpace(req.DisplayName)) throw new ApiError(3, "请输入昵称");
                c.Me.DisplayName = req.DisplayName;
                foreach (var friend in c.Me.Friends.Keys) s.ContactChanged(friend, c.Me.Uid, ContactUpdateReasons.DisplayInfoChanged);
                s.SelfStatus(c.Me.Uid, Notices.UserProfileUpdated);
                return null;
            });
            http.Legacy("api/Account/SearchUserInfo", c =>
            {
                var q = c.Arg<APIRequestSearchUsers>().query_string;
                var u = s.FindUser(q) ?? throw new ApiError(9, "用户不存在");
                return s.UserInfo(u);
            });
            http.Legacy("api/Account/UpdatePushInfo", c =>
            {
                var req = c.Arg<APIUpdatePushInfo>();
                c.Me.PushInfo.RemoveAll(p => p.Devid == req.Devid || (p.Provider == req.Provider && p.DeviceToken == req.DeviceToken));
                c.Me.PushInfo.Add(req);
                return null;
            });
            http.Legacy("api/Account/RemovePushInfo", c =>
            {
                var req = c.Arg<APIRemovePushInfo>();
                c.Me.PushInfo.RemoveAll(p => p.Provider == req.Provider && p.DeviceToken == req.DeviceToken && p.os == req.os);
                return null;
            });
            http.Legacy("api/Account/UpdateBadgeNumber", c =>
            {
                c.Me.BadgeNumber = c.Arg<long>();
                return null;
            });
            http.V1("POST", "User/SetStoreOptions", c =>
            {
                c.Me.StoreOptions = c.Arg<APISetUserStoreOptions>().StoreOptions;
                return null;
            });

            // Avatars
            http.Legacy("api/Avatar/User/{uid}", c =>
            {
                if (c.Route("uid") != c.Me.Uid.ToString()) throw new ApiError(10, "只能修改自己的头像");
                return SetUserAvatar(s, server, c);
            });
            http.V1("POST", "Avatar/UploadUserAvatar", c => SetUserAvatar(s, server, c));
            http.V1("POST", "Avatar/ResetUserAvatar", c =>
            {
                c.Me.AvatarUri = null;
                foreach (var friend in c.Me.Friends.Keys) s.ContactChanged(friend, c.Me.Uid, ContactUpdateReasons.DisplayInfoChanged);
                return null;
            });
            http.V1("GET", "Avatar/GetAvatarByName", c =>
            {
                int.TryParse(c.Query("s"), out var size);
                return new BinaryReply { Data = Images.AvatarFromName(c.Query("n"), size == 0 ? 64 : size, c.Query("bg")), ContentType = "image/bmp" };
            }, auth: false);

            // The app's error report: the log text it posts, kept with its AppId.
            app.MapPost("/api/App/ErrorReport", async ctx =>
            {
                string text;
                using (var reader = new StreamReader(ctx.Request.Body)) text = await reader.ReadToEndAsync();
                lock (s.Sync) s.ErrorReports.Add($"{ctx.Request.Headers["AppId"]}: {text}");
                ctx.Response.StatusCode = 200;
            });

            // Friends
            http.Legacy("api/Account/RequestAddFriend", c =>
            {
                var req = c.Arg<APIRequestAddFriends>();
                RequestFriend(s, c.Me, s.FindUser(req.UserName), req.intro);
                return null;
            });
            http.V1("POST", "Account/UserFriend/RequestAddFriend", c =>
            {
                var req = c.Arg<APIRequestAddFriend>();
                RequestFriend(s, c.Me, s.FindUser(req.UserName) ?? s.FindUser(req.Phone), req.Intro);
                return null;
            });
            http.Legacy("api/Account/AgreeAddContact", c =>
            {
                var req = c.Arg<APIAddFriendsResponse>();
                var request = s.FriendRequests.FirstOrDefault(r => r.From == req.friendsid && r.To == c.Me.Uid && (req.MessageID == 0 || r.MessageId == req.MessageID))
                    ?? throw new ApiError(11, "好友请求不存在或已过期");
                s.FriendRequests.RemoveAll(r => (r.From == request.From && r.To == request.To) || (r.From == request.To && r.To == request.From));
                var other = s.GetUser(request.From);
                var since = s.NextReceiveTime();
                c.Me.Friends[other.Uid] = new FriendLink { Uid = other.Uid, Since = since };
                other.Friends[c.Me.Uid] = new FriendLink { Uid = c.Me.Uid, Since = since };
                s.Notify(new[] { c.Me.Uid, other.Uid }, c.Me.Uid, UidType.User, other.Uid, UidType.User,
                    (long)SystemNotificationType.AddFriendsRequest, Notices.FriendRequestAccepted, request.MessageId.ToString());
                s.ContactChanged(c.Me.Uid, other.Uid, ContactUpdateReasons.AddUserFriend);
                s.ContactChanged(other.Uid, c.Me.Uid, ContactUpdateReasons.AddUserFriend);
                return null;
            });
            http.Legacy("api/Account/GetFriendsList", c => c.Me.Friends.Keys.Select(uid => s.UserInfo(s.Users[uid])).ToList());
            http.V1("POST", "Account/UserFriend/Delete", c =>
            {
                var friendId = c.Arg<APIDeleteUserFriend>().FriendUserID;
                if (!c.Me.Friends.Remove(friendId)) throw new ApiError(12, "对方不是您的好友");
                var other = s.GetUser(friendId);
                other.Friends.Remove(c.Me.Uid);
                s.ContactChanged(c.Me.Uid, friendId, ContactUpdateReasons.DeleteUserFriend);
                s.ContactChanged(friendId, c.Me.Uid, ContactUpdateReasons.DeleteUserFriend);
                return null;
            });
            http.Legacy("api/Account/GetUsersFigure", c => c.Me.Figures.Values.ToList());
            http.Legacy("api/Account/SetUserRemarkName", c =>
            {
                var req = c.Arg<APIReqSetUserRemarkName>();
                Figure(s, c.Me, req.Id, req.IdType).DisplayName = req.Name;
                s.SelfStatus(c.Me.Uid, Notices.FriendListUpdated);
                return null;
            });
            http.Legacy("api/Account/SetUserShowDisplayName", c =>
            {
                var req = c.Arg<APIReqSetUserShowDisplayName>();
                Figure(s, c.Me, req.Id, req.IdType).ShowName = req.ShowDisplayName;
                s.SelfStatus(c.Me.Uid, Notices.FriendListUpdated);
                return null;
            });
            http.Legacy("api/Account/SetUserMuted", c =>
            {
                var req = c.Arg<APIReqSetUserMute>();
                Figure(s, c.Me, req.Id, req.IdType).Muted = req.Muted;
                s.SelfStatus(c.Me.Uid, req.IdType == UidType.GroupChat ? Notices.GroupMuteStateChanged : Notices.UserMuteStateChanged, req.Id.ToString());
                return null;
            });
        }

        static void SendRegisterCode(Store s, string guid, string captcha, string mobile)
        {
            s.CheckCaptcha(guid, captcha);
            if (string.IsNullOrWhiteSpace(mobile) || mobile.Length != 11 || !mobile.All(char.IsDigit)) throw new ApiError(3, "请输入11位手机号", "SendVerifyCodeFailed");
            if (s.Users.Values.Any(u => u.MobileNum == mobile)) throw new ApiError(4, "手机号已被注册", "PhoneNumberAlreadyRegistered");
            var code = Store.Digits(6);
            s.SendSms(mobile, $"您的注册验证码是 {code}", code);
        }

        static void SendResetCode(Store s, string guid, string captcha, string mobile)
        {
            s.CheckCaptcha(guid, captcha);
            if (!s.Users.Values.Any(u => u.MobileNum == mobile)) throw new ApiError(5, "手机号尚未注册", "PhoneNumberNotRegistered");
            var code = Store.Digits(6);
            s.SendSms(mobile, $"您的重置密码验证码是 {code}", code);
        }

        static APIAvatarInfo SetUserAvatar(Store s, ServerHandle server, Call c)
        {
            var path = $"u{c.Me.Uid}/{Guid.NewGuid():N}{Path.GetExtension(c.File?.FileName ?? "")}";
            s.Blobs["media/" + path] = new StoredFile { Path = path, Data = c.FileBytes(), Owner = c.Me.Uid };
            c.Me.AvatarUri = server.MediaUri(path);
            foreach (var friend in c.Me.Friends.Keys) s.ContactChanged(friend, c.Me.Uid, ContactUpdateReasons.DisplayInfoChanged);
            return new APIAvatarInfo { AvatarUri = c.Me.AvatarUri };
        }

        static void RequestFriend(Store s, UserAccount me, UserAccount target, string intro)
        {
            if (target == null) throw new ApiError(9, "用户不存在");
            if (target.Uid == me.Uid) throw new ApiError(13, "不能添加自己为好友");
            if (me.Friends.ContainsKey(target.Uid)) throw new ApiError(14, "对方已经是您的好友");
            var m = s.Notify(new[] { target.Uid }, me.Uid, UidType.User, target.Uid, UidType.User,
                (long)SystemNotificationType.AddFriendsRequest, Notices.FriendRequestStart, intro ?? "");
            s.FriendRequests.RemoveAll(r => r.From == me.Uid && r.To == target.Uid);
            s.FriendRequests.Add(new FriendRequest { From = me.Uid, To = target.Uid, Intro = intro, MessageId = m.InstanceReceiveTime });
        }

        static APIUserFigure Figure(Store s, UserAccount me, long id, UidType type)
        {
            if (type == UidType.User) s.GetUser(id);
            else if (type == UidType.GroupChat && !s.Groups.ContainsKey(id)) throw new ApiError(15, "群聊不存在");
            if (!me.Figures.TryGetValue((id, type), out var f))
                me.Figures[(id, type)] = f = new APIUserFigure { Id = id, IdType = type, ShowName = 1 };
            return f;
        }
    }
}

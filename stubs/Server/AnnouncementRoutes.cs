// Stand-in for the school's HTTP API: announcements (api/Notification/...). The server keeps an
// announcement and its receivers (the app posts the message that names it to the group); its
// receivers fetch it and answer, and the sender reads the answers back.
using System.Collections.Generic;
using System.Linq;
using AccessPoint.API.Models;
using Bellanex.Interfaces;

namespace Bellanex.StubServer
{
    public static class AnnouncementRoutes
    {
        public static void Map(Http http, Store s)
        {
            http.Legacy("api/Notification/SendNotification", c =>
            {
                var req = c.Arg<APISendNotification>();
                var g = GroupRoutes.Member(s, c, req.ChatGroup_ID);
                if (string.IsNullOrWhiteSpace(req.Title) && string.IsNullOrWhiteSpace(req.Content)) throw new ApiError(40, "请输入通知内容");
                var receivers = new HashSet<long>();
                foreach (var r in req.Receivers ?? new List<APICreateGroupChatItem>())
                {
                    if (r.UidType == (byte)UidType.GroupChat && s.Groups.TryGetValue(r.Uid, out var sub) && sub.Members.ContainsKey(c.Me.Uid))
                        receivers.UnionWith(sub.Members.Keys);
                    else if (r.UidType == (byte)UidType.User && g.Members.ContainsKey(r.Uid))
                        receivers.Add(r.Uid);
                }
                if (receivers.Count == 0) receivers.UnionWith(g.Members.Keys);
                receivers.Remove(c.Me.Uid);

                var a = new Announcement
                {
                    Id = s.NewId(),
                    GroupId = g.Gid,
                    ContentType = req.ContentType,
                    Sender = c.Me.Uid,
                    RequireConfirm = req.RequireConfirm,
                    Title = req.Title,
                    Content = req.Content,
                    CreatedTime = s.NextReceiveTime()
                };
                foreach (var uid in receivers) a.Receivers[uid] = new APINotificationStatusInfoItem { User_ID = uid, Status = 0, Records = new List<APIZhiHuiDeliveryRecord>() };
                s.Announcements[a.Id] = a;
                return new APINotificationInfo { ID = a.Id, GroupID = g.Gid };
            });
            http.Legacy("api/Notification/GetNotification", c =>
            {
                var a = Find(s, c, c.Arg<APIGetNotification>().ID);
                return new APINotificationDetailInfo
                {
                    ID = a.Id,
                    ChatGroup_ID = a.GroupId,
                    ContentType = a.ContentType,
                    Sender = a.Sender,
                    RequireConfirm = a.RequireConfirm,
                    Title = a.Title,
                    Content = a.Content,
                    CreatedTime = a.CreatedTime
                };
            });
            http.Legacy("api/Notification/GetNotificationStatus", c =>
            {
                var a = Find(s, c, c.Arg<APIGetNotificationStatus>().ID);
                var items = a.Sender == c.Me.Uid ? a.Receivers.Values.ToArray() : a.Receivers.Values.Where(x => x.User_ID == c.Me.Uid).ToArray();
                return new APINotificationStatusInfo { ID = a.Id, ChatGroup_ID = a.GroupId, UserStatus = items };
            });
            http.Legacy("api/Notification/UpdateStatus", c =>
            {
                var req = c.Arg<APIUpdateNotificationStatus>();
                var a = Find(s, c, req.ID);
                if (!a.Receivers.TryGetValue(c.Me.Uid, out var item)) throw new ApiError(41, "您不是此通知的接收人");
                // An answer only moves forward (read, then acknowledged).
                if (req.Status > item.Status)
                {
                    item.Status = req.Status;
                    item.UpdateTime = s.NextReceiveTime();
                    item.Records.Add(new APIZhiHuiDeliveryRecord { Method = "App", DateTime = item.UpdateTime, Status = req.Status.ToString() });
                }
                return null;
            });
        }

        static Announcement Find(Store s, Call c, long id)
        {
            if (!s.Announcements.TryGetValue(id, out var a)) throw new ApiError(42, "通知不存在");
            if (a.Sender != c.Me.Uid && !a.Receivers.ContainsKey(c.Me.Uid)) throw new ApiError(43, "您无权查看此通知");
            return a;
        }
    }
}

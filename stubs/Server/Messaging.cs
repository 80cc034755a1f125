// Stand-in for the school's chat socket server and HTTP API: posting, relaying, history, read
// status and deletion of messages (api/Message/..., api/GroupChat/GetHistoryMessages).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AccessPoint.API.Models;
using Bellanex.Interfaces;

namespace Bellanex.StubServer
{
    public partial class Store
    {
        /// <summary>
        /// A message a user posts over the chat socket. It is stored and handed to each receiver;
        /// the sender gets the MyMessageEcho notice (SubType its track id, Prompt its content), or
        /// a ReceiverReject ("clientId serverId") when the receiver may not be reached.
        /// Returns the receive time given to it.
        /// </summary>
        public long Post(long senderId, long clientTrackId, long receiverId, byte receiverType, long routeBy, byte type, byte composited, byte[] content)
        {
            var m = new Msg
            {
                InstanceReceiveTime = NextReceiveTime(),
                SenderID = senderId,
                SenderType = (byte)UidType.User,
                ReceiverID = receiverId,
                ReceiverType = receiverType,
                Type = type,
                CompositedContent = composited,
                Content = content ?? new byte[0],
                ClientTrackID = clientTrackId
            };
            m.TimeStamp = m.InstanceReceiveTime;

            List<long> receivers;
            var reject = CheckReceiver(senderId, receiverId, receiverType, routeBy, out receivers);
            if (reject != 0)
            {
                Notify(new[] { senderId }, receiverId, (UidType)receiverType, senderId, UidType.User,
                    (long)SystemNotificationType.ReceiverReject, reject, $"{clientTrackId} {m.InstanceReceiveTime}");
                return m.InstanceReceiveTime;
            }

            Messages[m.InstanceReceiveTime] = m;
            foreach (var uid in receivers.Where(uid => uid != senderId)) Deliver(uid, m.Copy());
            var echo = m.Copy();
            echo.Type = Wire.SystemNotification;
            echo.Content = Encoding.UTF8.GetBytes(Json.Write(new SystemNotificationMessage
            {
                Type = (long)SystemNotificationType.MyMessageEcho,
                SubType = clientTrackId,
                Prompt = Encoding.UTF8.GetString(m.Content)
            }));
            Deliver(senderId, echo);
            return m.InstanceReceiveTime;
        }

        /// <summary>0 when the sender may reach the receiver (receivers filled), else the ReceiverReject subtype.</summary>
        long CheckReceiver(long senderId, long receiverId, byte receiverType, long routeBy, out List<long> receivers)
        {
            receivers = new List<long>();
            if (receiverType == (byte)UidType.GroupChat)
            {
                if (!Groups.TryGetValue(receiverId, out var g) || g.Closed)
                    return (long)SystemNotificationSubTypes.ReceiverReject.Chat_Group_Closed;
                if (!g.Members.TryGetValue(senderId, out var me))
                    return (long)SystemNotificationSubTypes.ReceiverReject.Not_In_Chat_Group;
                if (g.Settings.MuteButAdmin && !me.IsAdmin)
                    return (long)SystemNotificationSubTypes.ReceiverReject.Chat_Group_NotAdmin;
                receivers.AddRange(g.Members.Keys);
                return 0;
            }
            if (!Users.ContainsKey(receiverId))
                return (long)SystemNotificationSubTypes.ReceiverReject.NotFriends;
            // Friends reach each other, anyone the support account; others only through a school both belong to (RouteBy).
            bool viaSchool = routeBy > 0 && Schools.TryGetValue(routeBy, out var school)
                             && (school.Staff.ContainsKey(senderId) || school.Staff.ContainsKey(receiverId));
            if (receiverId != senderId && receiverId != SupportUid && !AreFriends(senderId, receiverId) && !viaSchool)
                return (long)SystemNotificationSubTypes.ReceiverReject.NotFriends;
            receivers.Add(receiverId);
            return 0;
        }

        /// <summary>A posted message the user can see, or a notice the user was sent, by its receive time.</summary>
        public Msg FindMessage(long uid, long instanceReceiveTime)
        {
            if (Messages.TryGetValue(instanceReceiveTime, out var m))
                return CanSee(uid, m) ? m : null;
            return Users.TryGetValue(uid, out var u) ? u.Inbox.FirstOrDefault(x => x.InstanceReceiveTime == instanceReceiveTime) : null;
        }

        /// <summary>
        /// One conversation's posted messages in [since, to] (since -1: no lower bound), the
        /// newest "max" of them in ascending order, leaving out those the user deleted.
        /// </summary>
        public List<Msg> History(UserAccount me, long id, UidType type, long since, long to, int max)
        {
            IEnumerable<Msg> all = Messages.Values;
            if (type == UidType.GroupChat)
            {
                if (!Groups.TryGetValue(id, out var g) || !g.Members.ContainsKey(me.Uid)) throw new ApiError(7, "您不在此群聊中");
                all = all.Where(m => m.ReceiverType == (byte)UidType.GroupChat && m.ReceiverID == id);
            }
            else
            {
                all = all.Where(m => m.ReceiverType == (byte)UidType.User &&
                                     ((m.SenderID == me.Uid && m.ReceiverID == id) || (m.SenderID == id && m.ReceiverID == me.Uid)));
            }
            var list = all.Where(m => (since < 0 || m.InstanceReceiveTime >= since) && (to <= 0 || m.InstanceReceiveTime <= to)
                                      && !me.DeletedMessages.Contains(m.InstanceReceiveTime)).ToList();
            if (max > 0 && list.Count > max) list = list.Skip(list.Count - max).ToList();
            return list;
        }

        /// <summary>
        /// Marks received messages read; each conversation read is told to the reader's devices
        /// (MessageReadStatusUpdate, Prompt "conversationId type").
        /// </summary>
        public void MarkRead(UserAccount me, IEnumerable<long> ids)
        {
            var conversations = new HashSet<(long, byte)>();
            foreach (var id in ids)
            {
                var m = FindMessage(me.Uid, id);
                if (m == null || m.SenderID == me.Uid) continue;
                me.ReadMessages.Add(id);
                conversations.Add(m.ReceiverType == (byte)UidType.GroupChat ? (m.ReceiverID, m.ReceiverType) : (m.SenderID, (byte)UidType.User));
            }
            foreach (var (cid, ctype) in conversations)
                Notify(new[] { me.Uid }, me.Uid, UidType.User, me.Uid, UidType.User, (long)SystemNotificationType.MessageReadStatusUpdate, Notices.ConversationRead, $"{cid} {ctype}");
        }

        /// <summary>
        /// Deletes a message for the user. The sender's deletion recalls it: every party is told
        /// (DeleteMessage, SubType 1, Prompt the message id); otherwise only the user's devices.
        /// </summary>
        public void DeleteMessage(UserAccount me, long id)
        {
            var m = FindMessage(me.Uid, id) ?? throw new ApiError(8, "消息不存在");
            me.DeletedMessages.Add(id);
            var to = new List<long> { me.Uid };
            if (m.SenderID == me.Uid)
            {
                if (m.ReceiverType == (byte)UidType.GroupChat && Groups.TryGetValue(m.ReceiverID, out var g)) to.AddRange(g.Members.Keys);
                else to.Add(m.ReceiverID);
                foreach (var uid in to) if (Users.TryGetValue(uid, out var u)) u.DeletedMessages.Add(id);
            }
            Notify(to, me.Uid, UidType.User, m.ReceiverID, (UidType)m.ReceiverType, (long)SystemNotificationType.DeleteMessage, Notices.DeletedByUser, id.ToString());
        }
    }

    public static class MessageRoutes
    {
        public static void Map(Http http, Store s)
        {
            http.Legacy("api/Message/GetMyMessages", c => History(s, c, c.Arg<APIGetMessages>()));
            http.Legacy("api/GroupChat/GetHistoryMessages", c =>
            {
                var req = c.Arg<APIGetMessages>();
                req.uidtype = UidType.GroupChat;
                return History(s, c, req);
            });
            http.Legacy("api/Message/Read", c =>
            {
                var ids = (c.Arg<string>() ?? "").Split(new[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => long.TryParse(x, out var v) ? v : 0).Where(v => v != 0);
                s.MarkRead(c.Me, ids);
                return null;
            });
            http.Legacy("api/Message/Delete", c =>
            {
                s.DeleteMessage(c.Me, c.Arg<long>());
                return null;
            });
        }

        static object History(Store s, Call c, APIGetMessages req)
        {
            var list = s.History(c.Me, req.id, req.uidtype, req.sinceTime, req.toTime, req.maxmsgnum);
            return Wire.Sync(list, req.sinceTime, req.toTime);
        }
    }
}

/*
 * Pulls message history from the server into the local SQLite message table for peer chats and
 * group chats, and fills gaps in group history. Each fetch returns at most 100 messages. Messages
 * are processed in parallel through Dasync's ParallelForEachAsync: each one gets a session ID and
 * prefetched ID info, then is filtered by type and stored. "Remove" system notifications are not
 * stored. Instead they collect client track IDs, and once the parallel pass ends the matching
 * local messages are marked Failed. The same file also reads attachments from stored messages and
 * promotes group members on the server and in the cache.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Bellanex.Chat.Common.Protocol;
using Bellanex.ChatClient.VM;
using Bellanex.Common;
using Bellanex.RestClient.Core;
using Newtonsoft.Json;
using Bellanex.AccessPoint.WebAPI;
using Bellanex.Interfaces;
using Bellanex.Models.Common;
using Bellanex.ChatClient.Global;
using NLog;
using AccessPoint.API;
using AccessPointCommon.Enums;
using AccessPointInterface;
using Dasync.Collections;

namespace Bellanex.ChatClient
{
    partial class ViewModelClient
    {
        public async Task<int> RefreshPeerChatHistory(long conversationId, UidType conversationType, DateTime timestampUpperbound, CancellationToken cancellation = default(CancellationToken))
        {
            // First tries the seven days before the upper bound. For example, an upper bound T
            // asks for file times from T minus 7 days to T, capped at 100 messages.
            var messagesResp = WebApis.GetMyMessage(conversationId, conversationType, (timestampUpperbound - TimeSpan.FromDays(7)).ToFileTimeUtc(), timestampUpperbound.ToFileTimeUtc(), 100, Uid, SessionKey);
            if (messagesResp.Messages.Count == 0)
            {
                // If that window is empty, it retries with -1L as the start instead of the
                // seven-day bound.
                messagesResp = WebApis.GetMyMessage(conversationId, conversationType, -1L, timestampUpperbound.ToFileTimeUtc(), 100, Uid, SessionKey);
            }
            if (messagesResp.Messages.Count == 0)
            {
                return 0;
            }
            // Cancellation is checked only between steps and passed to UpdateZhihuiCache. The web
            // requests themselves do not take the token.
            cancellation.ThrowIfCancellationRequested();

            var messages = GetSQLiteChatMessageFromSyncResponseMessage(messagesResp);

            cancellation.ThrowIfCancellationRequested();
            int total = 0;
            // A concurrent collection is used because the loop body runs on several messages at
            // once.
            var failedMessages = new ConcurrentBag<long>();
            await messages.ParallelForEachAsync(async (message) =>
            {
                GenerateSessionID(message);
                PrefetchIDInfo(message);
                // Set only by Invite notifications, which are stored as plain text carrying the
                // prompt.
                bool changeTypeToText = false;

                switch (message.Type)
                {
                    case ProtocolConstants.REQUEST_BODY_TYPE_TEXT:
                        // A composite message that refers to an item has that item loaded into the
                        // cache before the message itself is stored.
                        if (message.CompositedContent == ProtocolConstants.REQUEST_BODY_TYPE_ZHIHUI)
                        {
                            var m = JsonConvert.DeserializeObject<MessageZhihui>(message.Content);
                            await UpdateZhihuiCache(m.ZhihuiId, true, cancellation).ConfigureAwait(false);
                        }
                        break;
                    case ProtocolConstants.REQUEST_BODY_TYPE_SYSTEM_NOTIFICATION:
                        {
                            var m = JsonConvert.DeserializeObject<SystemNotificationMessage>(message.Content);
                            // Change-description, join-by-link, permission and invite-setting
                            // notifications are dropped, and so are unknown types. Only Invite
                            // continues on to storage.
                            switch (m.Type)
                            {
                                case GroupNotifyType.ChangeDescription:
                                case GroupNotifyType.JoinGroupByAppLink:
                                case GroupNotifyType.ChangeUserPermission:
                                case GroupNotifyType.ChangeInviteSetting:
                                    return;
                                case GroupNotifyType.Invite:
                                    {
                                        message.Content = m.Prompt;
                                        changeTypeToText = true;
                                        if (message.CompositedContent == ProtocolConstants.REQUEST_BODY_TYPE_ZHIHUI)
                                        {
                                            var mz = JsonConvert.DeserializeObject<MessageZhihui>(message.Content);
                                            await UpdateZhihuiCache(mz.ZhihuiId, true, cancellation).ConfigureAwait(false);
                                        }
                                        break;
                                    }
                                case GroupNotifyType.Remove:
                                    {
                                        // The prompt must split into exactly two space-separated
                                        // parts whose first part is a non-zero integer. For
                                        // example, "12345 x" records 12345, while "12345" or "abc
                                        // x" are skipped.
                                        var s = m.Prompt.Split(' ');
                                        if (s.Length != 2 || !Int64.TryParse(s[0], out long id) || id == 0)
                                        {
                                            return;
                                        }
                                        // The recorded number is later matched against
                                        // ClientTrackID. The notification itself is never stored.
                                        failedMessages.Add(id);
                                        return;
                                    }
                                default:
                                    return;

                            }
                            break;
                        }
                    // Any message type other than text or system notification is skipped, so it is
                    // neither stored nor counted.
                    default: return;
                }
                if (changeTypeToText)
                {
                    message.Type = ProtocolConstants.REQUEST_BODY_TYPE_TEXT;
                }
                // total counts messages actually stored, not messages fetched. Interlocked keeps
                // the count correct under parallel execution.
                Interlocked.Add(ref total, 1);
                _sqliteConnection.InsertOrReplace(message);
            }, cancellation).ConfigureAwait(false);
            // Runs after every parallel task has finished. Track IDs with no local message are
            // ignored.
            foreach (var id in failedMessages)
            {
                var m = _sqliteConnection.Find<SQLiteChatMessage>(x => x.ClientTrackID == id);
                if (m != null)
                {
                    m.Status = SQLiteChatMessageStatus.Failed;
                    _sqliteConnection.Update(m);
                }
            }
            return total;
        }
        /// <summary>
        /// Same flow as RefreshPeerChatHistory, except that Invite notifications are dropped too,
        /// so only text messages are stored and counted.
        /// </summary>
        public async Task<int> RefreshGroupChatHistory(long groupId, DateTime timestampUpperbound, CancellationToken cancellation = default(CancellationToken))
        {
            var messagesResp = WebApis.GetGroupChatMessages(groupId, (timestampUpperbound - TimeSpan.FromDays(7)).ToFileTimeUtc(), timestampUpperbound.ToFileTimeUtc(), 100, Uid, SessionKey);
            if (messagesResp.Messages.Count == 0)
            {
                messagesResp = WebApis.GetGroupChatMessages(groupId, -1L, timestampUpperbound.ToFileTimeUtc(), 100, Uid, SessionKey);
            }
            if (messagesResp.Messages.Count == 0)
            {
                return 0;
            }
            cancellation.ThrowIfCancellationRequested();

            var messages = GetSQLiteChatMessageFromSyncResponseMessage(messagesResp);

            cancellation.ThrowIfCancellationRequested();
            int total = 0;
            var failedMessages = new ConcurrentBag<long>();
            await messages.ParallelForEachAsync(async (message) =>
            {
                GenerateSessionID(message);
                PrefetchIDInfo(message);

                switch (message.Type)
                {
                    case ProtocolConstants.REQUEST_BODY_TYPE_TEXT:
                        if (message.CompositedContent == ProtocolConstants.REQUEST_BODY_TYPE_ZHIHUI)
                        {
                            var m = JsonConvert.DeserializeObject<MessageZhihui>(message.Content);
                            await UpdateZhihuiCache(m.ZhihuiId, true, cancellation).ConfigureAwait(false);
                        }
                        break;
                    case ProtocolConstants.REQUEST_BODY_TYPE_SYSTEM_NOTIFICATION:
                        {
                            var m = JsonConvert.DeserializeObject<SystemNotificationMessage>(message.Content);
                            switch (m.Type)
                            {
                                case GroupNotifyType.ChangeDescription:
                                case GroupNotifyType.JoinGroupByAppLink:
                                case GroupNotifyType.ChangeUserPermission:
                                case GroupNotifyType.ChangeInviteSetting:
                                case GroupNotifyType.Invite:
                                    return;
                                case GroupNotifyType.Remove:
                                    {
                                        // Same two-part prompt check as in the peer version.
                                        var s = m.Prompt.Split(' ');
                                        if (s.Length != 2 || !Int64.TryParse(s[0], out long id) || id == 0)
                                        {
                                            return;
                                        }
                                        failedMessages.Add(id);
                                        return;
                                    }
                                default:
                                    return;

                            }
                        }
                    default: return;
                }
                Interlocked.Add(ref total, 1);
                _sqliteConnection.InsertOrReplace(message);
            }, cancellation).ConfigureAwait(false);
            // Marks cached messages whose ClientTrackID was named by a Remove notification as
            // Failed.
            foreach (var id in failedMessages)
            {
                var m = _sqliteConnection.Find<SQLiteChatMessage>(x => x.ClientTrackID == id);
                if (m != null)
                {
                    m.Status = SQLiteChatMessageStatus.Failed;
                    _sqliteConnection.Update(m);
                }
            }
            return total;
        }
        public async Task BridgeGapInHistory(long groupId, long joinedAt)
        {
            // Any cached message in this group older than joinedAt supplies the lower bound. With
            // none, there is no earlier history to connect and nothing is fetched.
            var existing = _sqliteConnection.Find<SQLiteChatMessage>(x => x.SessionID == groupId && x.SessionType == (byte)UidType.GroupChat && x.TimeStamp < joinedAt);
            if (existing == null)
            {
                return;
            }
            // Asks for messages from that cached timestamp up to one tick before joinedAt, capped
            // at 100 messages.
            var messagesResp = WebApis.GetGroupChatMessages(groupId, existing.TimeStamp, joinedAt - 1, 100, Uid, SessionKey);
            if (messagesResp.Messages.Count == 0)
            {
                return;
            }


            var messages = GetSQLiteChatMessageFromSyncResponseMessage(messagesResp);
            // Unlike the refresh methods, this pass uses no cancellation token, skips every system
            // notification and stores only text messages.
            await messages.ParallelForEachAsync(async (message) =>
            {
                GenerateSessionID(message);
                PrefetchIDInfo(message);

                switch (message.Type)
                {
                    case ProtocolConstants.REQUEST_BODY_TYPE_TEXT:
                        if (message.CompositedContent == ProtocolConstants.REQUEST_BODY_TYPE_ZHIHUI)
                        {
                            var m = JsonConvert.DeserializeObject<MessageZhihui>(message.Content);
                            await UpdateZhihuiCache(m.ZhihuiId, true).ConfigureAwait(false);
                        }
                        break;
                    case ProtocolConstants.REQUEST_BODY_TYPE_SYSTEM_NOTIFICATION:
                        {
                            return;
                        }
                    default: return;
                }
                _sqliteConnection.InsertOrReplace(message);
            }).ConfigureAwait(false);


        }
        public event EventHandler<MessageDeletedEventArgs> MessageDeleted;
        public SQLiteChatMessage GetMessageByServerId(long id)
        {
            // The id is passed as the table's primary key.
            return _sqliteConnection.Get<SQLiteChatMessage>(id);
        }
        public MessageFileBundle GetAttachmentsByMessageId(long messageId, out DateTime date)
        {
            // Looks the message up by InstanceReceiveTime, which is the value callers pass as
            // messageId. When nothing matches, date is left at its default and the method returns
            // null.
            var msg = _sqliteConnection.Find<SQLiteChatMessage>(x => x.InstanceReceiveTime == messageId);
            if (msg == null)
            {
                date = default;
                return null;
            }
            date = DateTime.FromFileTimeUtc(msg.TimeStamp).ToLocalTime();
            // The message content is expected to be a JSON-serialised MessageFileBundle.
            return JsonConvert.DeserializeObject<MessageFileBundle>(msg.Content);
        }
        public async Task PromoteGroupMember(long groupId, long userId)
        {
            // The server change is awaited first. If it throws, the cached member record is left
            // unchanged.
            await AccessPointClient.ChatGroup.ChangeUserPermissionAsync(new global::AccessPoint.API.V1.Models.APIChangeChatGroupUserPermission
            {
                GroupID = groupId,
                UserID = userId,
                IsAdmin = true
            });
            var member = GetGroupMemberInfo(groupId, userId);
            // Only a member who is already cached is updated. No record is created for an uncached
            // member.
            if (member != null)
            {
                member.IsAdmin = true;
                _sqliteConnection.InsertOrReplace(member);
            }
        }
    }
}

/*
 * Interprets system notifications from the server and drives the outgoing message queue for
 * ViewModelClient. OnSystemMessage deserializes the notification carried in a chat message's
 * Content, dispatches on its type, and returns whether the caller should store that message. The
 * handlers rewrite prompt text, update or convert local SQLite rows and raise events. Outgoing
 * messages are SendingQueue rows keyed by client tracking id: PostToSendingQueue routes them to
 * one of two queues, and _PostMessage uploads any attached media first, then resends until the row
 * disappears. UpdateMyMessage removes that row when the server echoes the message, and it also
 * sets the MyMessageSent handle that _PostMessage resets before each send and waits on afterwards.
 */
namespace Bellanex.ChatClient
{
    using Bellanex.AccessPoint.WebAPI;
    using Bellanex.ChatClient.Database;
    using Bellanex.ChatClient.VM;
    using Bellanex.Interfaces;
    using global::AccessPoint.API;
    using global::AccessPoint.API.Models;
    using global::AccessPoint.API.V1.Models;
    using Newtonsoft.Json;
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    public partial class ViewModelClient
    {
        #region 系统消息处理

        /// <summary>
        /// 处理服务端发送的系统消息
        /// <para>返回true表示需要写入数据库; false表示只需要处理而不需要写入数据库</para>
        /// </summary>
        /// <returns></returns>
        private bool OnSystemMessage(SQLiteChatMessage sqLiteChatMessage, HomePage hp)
        {
            // Any exception from deserialization or from a handler is logged here, including a
            // malformed number in a prompt that a handler parses, and the message is then treated
            // as not to be stored.
            try
            {
                var systemPrompt = JsonConvert.DeserializeObject<SystemNotificationMessage>(sqLiteChatMessage.Content);
                // Type values not listed below fall out of the switch and reach the final return
                // false, so unknown notifications are dropped.
                switch ((SystemNotificationType)systemPrompt.Type)
                {
                    case SystemNotificationType.AddFriendsRequest:
                        return AddFriendsRequest(systemPrompt, sqLiteChatMessage);
                    case SystemNotificationType.StatusUpdated:
                        return UpdateUserStatus(systemPrompt, sqLiteChatMessage);
                    // Read receipts only refresh badges and read state, so the notification itself
                    // is never stored.
                    case SystemNotificationType.MessageReadStatusUpdate:
                        UpdateReadStatus(systemPrompt, sqLiteChatMessage, hp);
                        return false;
                    // The echo is stored because UpdateMyMessage turns the incoming row into the
                    // confirmed copy of the user's own text message.
                    case SystemNotificationType.MyMessageEcho:
                        UpdateMyMessage(systemPrompt, sqLiteChatMessage, hp);
                        return true;
                    case SystemNotificationType.Prompt:
                        // Reload chat group from server, group has change
                        return ProcessSystemPrompt(systemPrompt, sqLiteChatMessage);
                    case SystemNotificationType.ReceiverReject:
                        // Message has been rejected
                        return ProcessReject(systemPrompt, sqLiteChatMessage);
                    case SystemNotificationType.DeleteMessage:
                        // server request to display message is deleted
                        return DeleteLocalMessage(systemPrompt, sqLiteChatMessage, hp);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error processing system message." + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Handles group prompts by SubType. SubType 1 refetches the group without storing the
        /// notice, 2 refetches it and stores the notice, and 3 describes a membership change and
        /// rewrites message.Content into readable text. Any other SubType returns false. The group
        /// id is the message's receiver id.
        /// </summary>
        private bool ProcessSystemPrompt(SystemNotificationMessage prompt, SQLiteChatMessage message)
        {
            var groupId = message.ReceiverID;
            switch (prompt.SubType)
            {
                case 1:
                    {
                        FetchGroup(groupId, message.InstanceReceiveTime);
                        return false;
                    }
                case 2:
                    {
                        FetchGroup(groupId, message.InstanceReceiveTime);
                        return true;
                    }
                case 3:
                    {
                        // For a member change, the Prompt field itself holds a JSON
                        // APIChatGroupMemberChangeInfo.
                        var mci = JsonConvert.DeserializeObject<APIChatGroupMemberChangeInfo>(prompt.Prompt);
                        if (mci == null)
                            break;
                        // A change type not handled below keeps its original content and reaches
                        // return true, so it is still stored.
                        switch (mci.Type)
                        {
                            case ChatGroupMemberChangeType.UserJoined:
                                // When the current user is among the joined users, the whole group
                                // is fetched; otherwise only the member list is refreshed.
                                if (mci.Users.Contains(Uid))
                                {
                                    // to prevent the pulling of group info failed by network issue
                                    FetchGroup(groupId, message.InstanceReceiveTime);
                                    // History bridging runs in the background with the current
                                    // time as a UTC file time. This handler does not wait for it,
                                    // and its exceptions are not observed here.
                                    Task.Run(async () =>
                                    {
                                        await this.BridgeGapInHistory(groupId, DateTime.Now.ToFileTimeUtc());
                                    });
                                }
                                else
                                {
                                    UpdateChatMemberList(groupId, message.InstanceReceiveTime);
                                }

                                // The cached group decides the wording. A positive School_Class_ID
                                // gives the joined-class text; any other value, or a missing
                                // group, gives the joined-group-chat text.
                                var chatGroup = GetChatGroupInfoFromLocalCache(groupId);
                                // One user who is also the requester means a self join. For
                                // example, Users [5] with RequestBy 5 names only user 5. Users [5,
                                // 6] with RequestBy 3 names user 3 as the inviter and lists the
                                // other two quoted and comma separated.
                                if (mci.Users.Count == 1 && mci.Users[0] == mci.RequestBy)
                                {
                                    // a member join to chat group by self
                                    var username = GetUserDisplayName(mci.RequestBy, groupId, false);
                                    if (chatGroup != null && chatGroup.School_Class_ID > 0)
                                        prompt.Prompt = $"\"{username}\"已加入班级";
                                    else
                                        prompt.Prompt = $"\"{username}\"已加入群聊";
                                }
                                else
                                {
                                    // invited by a member
                                    var byuser = GetUserDisplayName(mci.RequestBy, groupId, false);
                                    var users = string.Join(",", mci.Users.Select(x => $"\"{GetUserDisplayName(x, groupId, false)}\""));
                                    if (chatGroup != null && chatGroup.School_Class_ID > 0)
                                        prompt.Prompt = $"\"{byuser}\"将{users}加入班级";
                                    else
                                        prompt.Prompt = $"\"{byuser}\"将{users}加入群聊";
                                }

                                // Update con tent
                                message.Content = JsonConvert.SerializeObject(prompt);

                                // Content is already rewritten at this point, but when the current
                                // user joined a channel the message is still not stored, so no
                                // notice appears.
                                var groupInfo = GetChatGroupInfoFromLocalCache(groupId);
                                if (groupInfo?.ChatGroupType == ChatGroupType.Channel && mci.Users.Contains(Uid))
                                {
                                    // Don't notify user if I'm a channel subscriber
                                    return false;
                                }

                                break;
                            case ChatGroupMemberChangeType.UserLeaved:
                                {
                                    // remote <-> local async issue: if we don't update member cache here,
                                    // we're likely to receive "you're no longer a member of the group"
                                    // message right away in the next message
                                    UpdateChatMemberList(groupId, message.InstanceReceiveTime);

                                    // only admins get this notification
                                    var selfInfo = GetChatGroupInfoFromLocalCache(groupId);
                                    // Leave notices are stored only when the current user's cached
                                    // membership says admin. A missing membership record counts as
                                    // not admin.
                                    var myMembership = GetGroupMemberInfo(groupId, Uid);
                                    if (myMembership?.IsAdmin != true)
                                    {
                                        return false;
                                    }

                                    // Here the names are quoted and joined with the ideographic
                                    // comma, while the join and removal texts use a plain comma.
                                    var userName = string.Join("、", mci.Users.Select(x => $"\"{GetUserDisplayName(x, groupId, false)}\""));
                                    if (selfInfo != null && selfInfo.School_Class_ID > 0)
                                        prompt.Prompt = userName + "已退出班级";
                                    else
                                        prompt.Prompt = userName + "已退出群聊";

                                    // Update con tent
                                    message.Content = JsonConvert.SerializeObject(prompt);
                                    break;
                                }
                            case ChatGroupMemberChangeType.UserRemoved:
                                {
                                    // As with leaves, the member cache is refreshed before the
                                    // admin check decides whether the notice is kept.
                                    UpdateChatMemberList(groupId, message.InstanceReceiveTime);

                                    // only admins get this notification
                                    var myMembership = GetGroupMemberInfo(groupId, Uid);
                                    if (myMembership?.IsAdmin != true)
                                    {
                                        return false;
                                    }

                                    var selfInfo = GetChatGroupInfoFromLocalCache(groupId);
                                    // For example, RequestBy 3 removing users 5 and 6 yields the
                                    // remover's quoted name, then the two quoted names, then the
                                    // removed-from-class or removed-from-group-chat wording.
                                    var byuser = GetUserDisplayName(mci.RequestBy, groupId, false);
                                    var users = string.Join(",", mci.Users.Select(x => $"\"{GetUserDisplayName(x, groupId, false)}\""));
                                    if (selfInfo != null && selfInfo.School_Class_ID > 0)
                                        prompt.Prompt = $"\"{byuser}\"将{users}移出班级";
                                    else
                                        prompt.Prompt = $"\"{byuser}\"将{users}移出群聊";

                                    // Update con tent
                                    message.Content = JsonConvert.SerializeObject(prompt);
                                    break;
                                }
                        }

                        // Reached by the member-change cases that did not return early and by
                        // unhandled change types.
                        return true;
                    }

                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// 处理发送消息时被过滤的消息
        /// </summary>
        /// <param name="sysmsg"></param>
        /// <param name="sqLiteChatMessage"></param>
        /// <returns></returns>
        private bool ProcessReject(SystemNotificationMessage sysmsg, SQLiteChatMessage sqLiteChatMessage)
        {
            // Prompt carries two space-separated ids, the client tracking id and then the server
            // id. For example, "123 456" gives clientid 123 and serverid 456; any extra parts are
            // ignored.
            var promptParts = sysmsg.Prompt.Split(' ');
            long clientid;
            long serverid;
            if (promptParts.Length < 2 || !long.TryParse(promptParts[0], out clientid)
                || !long.TryParse(promptParts[1], out serverid))
            {
                Logger.Error("Sever rejected message but returned unrecognized feedback.");
                return false;
            }

            // A zero in either id stops processing before any lookup, and the notice is not
            // stored.
            if (clientid == 0 || serverid == 0)
            {
                Logger.Error("Server wanted to delete message 0.");
                return false;
            }

            // The rejected row is looked up by client tracking id first and, failing that, by
            // server receive time. If neither matches, the notice is dropped.
            var check = _sqliteConnection.Find<SQLiteChatMessage>(x => x.ClientTrackID == clientid)
                ?? _sqliteConnection.Find<SQLiteChatMessage>(x => x.InstanceReceiveTime == serverid);
            if (check == null)
            {
                return false;
            }

            // SQLiteChatMessageStatus.Failed marks a message as failed, the same value
            // MarkMessageSentError uses.
            check.Status = SQLiteChatMessageStatus.Failed;
            _sqliteConnection.Update(check);

            // The conversation id comes from the matched local row, not from the incoming notice.
            var id = new ObjectID() { Uid = check.SessionID, UidType = (int)check.SessionType };
            switch ((SystemNotificationSubTypes.ReceiverReject)sysmsg.SubType)
            {
                // CommonError and any unknown sub type share the generic returned-by-server text.
                case SystemNotificationSubTypes.ReceiverReject.CommonError:
                default:
                    sysmsg.Prompt = "消息因未知原因被服务器退回";
                    break;
                case SystemNotificationSubTypes.ReceiverReject.NotFriends:
                    // For a not-friends rejection, the routing for the receiver is reset before
                    // the prompt is replaced.
                    UpdateRouteBy(check.ReceiverID, true);
                    Logger?.Error($"Message rejected: potentially missing RouteBy. CTID: {clientid}; IRT: {serverid}. Will delete local routing and query remote for routing token.");
                    sysmsg.Prompt = "您不是对方的好友,不能发送消息";
                    break;
                case SystemNotificationSubTypes.ReceiverReject.Not_In_Chat_Group:
                    sysmsg.Prompt = "您已退出或被移出群聊,不能发送消息";
                    break;
                case SystemNotificationSubTypes.ReceiverReject.Chat_Group_NotAdmin:
                    sysmsg.Prompt = "群聊已开启禁言,只有管理员可以发送消息";
                    break;
            }

            // The readable reason is written into the incoming notification. That notification is
            // stored, because the method returns true, and it is also handed to MessageFailed
            // listeners as Reason.
            sqLiteChatMessage.Content = JsonConvert.SerializeObject(sysmsg);
            FireEvent(ViewModelEventType.MessageRejected, id);
            MessageFailed?.Invoke(this, new MessageFailedEventArgs()
            {
                ConversationId = check.SessionID,
                ConversationType = (UidType)check.SessionType,
                ServerTrackingId = serverid,
                ClientTrackingId = clientid,
                Reason = sqLiteChatMessage
            });
            return true;
        }

        /// <summary>
        /// Turns a server delete signal into local state by SubType. SubTypes 1 and 4 convert the
        /// referenced stored message in place into a system notification and return false, since
        /// that row already shows the notice. SubType 5 stores the incoming notification with a
        /// deleted text. Any other SubType is neither handled nor stored.
        /// </summary>
        private bool DeleteLocalMessage(SystemNotificationMessage sysmsg, SQLiteChatMessage sqLiteChatMessage, HomePage hp)
        {
            // For other device delete
            if (sysmsg.SubType == 1)
            {
                // Prompt is the local primary key of the message to replace. A non-numeric value
                // throws, and OnSystemMessage logs it.
                var id = long.Parse(sysmsg.Prompt);
                if (id == 0)
                {
                    Logger.Error("Server want to delete message 0.");
                    return false;
                }

                var original = _sqliteConnection.Find<SQLiteChatMessage>(id);
                if (original == null)
                {
                    return false;
                }

                // Setting the type to system notification and clearing CompositedContent makes the
                // old row carry a plain notice in place of its former content.
                original.Type = (int)MessageType.SystemNotification;
                original.CompositedContent = 0;

                // Sender type 0 with the current user id means the signal came from this account,
                // for example on another device. The wording then depends on whether the original
                // message was also sent by this account.
                if (sqLiteChatMessage.SenderType == 0 && sqLiteChatMessage.SenderID == Uid)
                {
                    // Signal for my other device
                    sysmsg.Prompt = original.SenderID == sqLiteChatMessage.SenderID ? "您撤回了一条消息" : "您删除了一条消息";
                }
                else
                {
                    var u = GetUserInfoFromLocalCache(sqLiteChatMessage.SenderID);
                    // When the sender is not in the local user cache, the generic sender wording
                    // is used.
                    sysmsg.Prompt = (u != null) ? "此消息已经被" + GetUserDisplayName(u.Uid) + "撤回" : "此消息已经被发送者撤回";
                }

                original.Content = JsonConvert.SerializeObject(sysmsg);

                // InsertOrReplace writes the changed row back under the same key.
                _sqliteConnection.InsertOrReplace(original);
                // The home page receives the incoming notice's session id, session type and the
                // new prompt text.
                hp.OnNewMessage(sqLiteChatMessage.SessionID, sqLiteChatMessage.SessionType, sysmsg.Prompt, sqLiteChatMessage);

                var id2 = new ObjectID() { Uid = original.SessionID, UidType = (int)original.SessionType };
                FireEvent(ViewModelEventType.MessageDeleted, id2);
                MessageDeleted?.Invoke(this, new MessageDeletedEventArgs()
                {
                    ConversationId = original.SessionID,
                    ConversationType = (UidType)original.SessionType,
                    MessageId = id
                });
                return false;
            }

            if (sysmsg.SubType == 4)
            {
                // Prompt holds three semicolon-separated numbers, and the second is the message
                // key; for example, "7;42;9" replaces message 42. Fewer than three parts, or a
                // non-numeric part, throws and ends in OnSystemMessage's handler.
                var parts = sysmsg.Prompt.Split(';');
                var uid = long.Parse(parts[0]);
                var msgid = long.Parse(parts[1]);
                var cid = long.Parse(parts[2]);
                if (msgid == 0)
                {
                    Logger.Error("Server want to delete message 0.");
                    return false;
                }

                var original = _sqliteConnection.Find<SQLiteChatMessage>(msgid);
                if (original == null)
                {
                    return false;
                }

                original.Type = (int)MessageType.SystemNotification;
                original.CompositedContent = 0;
                // This sub type always uses the deleted-by-admin wording, whoever sent the notice.
                sysmsg.Prompt = "此消息已经被管理员删除";
                original.Content = JsonConvert.SerializeObject(sysmsg);
                _sqliteConnection.InsertOrReplace(original);
                hp.OnNewMessage(sqLiteChatMessage.SessionID, sqLiteChatMessage.SessionType, sysmsg.Prompt, sqLiteChatMessage);

                var id = new ObjectID() { Uid = original.SessionID, UidType = (int)original.SessionType };
                FireEvent(ViewModelEventType.MessageDeleted, id);
                MessageDeleted?.Invoke(this, new MessageDeletedEventArgs()
                {
                    ConversationId = original.SessionID,
                    ConversationType = (UidType)original.SessionType,
                    MessageId = msgid
                });
                return false;
            }

            if (sysmsg.SubType == 5)
            {
                // No local row is changed here; the incoming notice itself becomes the stored
                // deleted-message placeholder.
                sysmsg.Prompt = "此消息已经被删除";
                sqLiteChatMessage.Content = JsonConvert.SerializeObject(sysmsg);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 服务端回应客户端自己发送的消息
        /// </summary>
        private void UpdateMyMessage(SystemNotificationMessage sysmsg, SQLiteChatMessage sqLiteChatMessage, HomePage hp)
        {
            // 客户端和服务端信息的TrackingID是通过后者来重新确认的
            sqLiteChatMessage.ClientTrackID = sysmsg.SubType;
            // The echo becomes the stored copy of the message as plain text. It takes the
            // confirmed client id from SubType and the text from Prompt.
            sqLiteChatMessage.Type = (int)MessageType.InstantTextMessage;
            sqLiteChatMessage.Content = sysmsg.Prompt;

            // 删除已经成功发送到服务端的消息
            _sqliteConnection.Delete<SendingQueue>(sysmsg.SubType);

            // The time stamp is read from the pending local row before that row is deleted, so the
            // confirmed copy keeps the original send time.
            var messages = _sqliteConnection.Table<SQLiteChatMessage>().Where(x => x.ClientTrackID == sqLiteChatMessage.ClientTrackID).Take(1).ToArray();
            if (messages != null && messages.Any())
            {
                var target = messages[0];
                sqLiteChatMessage.TimeStamp = target.TimeStamp;
            }

            // All local rows with this client id are removed. OnSystemMessage then returns true,
            // so the caller stores this echo in their place.
            _sqliteConnection.Delete<SQLiteChatMessage>(x => x.ClientTrackID == sqLiteChatMessage.ClientTrackID);

            // Setting the handle wakes _PostMessage, which waits on it for up to two seconds after
            // each send. That loop decides success by whether the SendingQueue row deleted above
            // is gone.
            MyMessageSent.Set();
            MessageSent?.Invoke(this, new MessageSentEventArgs(sysmsg.SubType));
            // The screens learn of the confirmation by the client id of the message.
            this.FireEvent(ViewModelEventType.MessageRead, sysmsg.SubType);
        }

        /// <summary>
        /// 服务端更新已读回执
        /// </summary>
        /// <param name="sysmsg"></param>
        private void UpdateReadStatus(SystemNotificationMessage sysmsg, SQLiteChatMessage sqLiteChatMessage, HomePage hp)
        {
            // Only SubType 2 is handled; any other sub type does nothing. Its Prompt holds a
            // conversation id and a type separated by spaces; for example, "1001 2" resets
            // conversation 1001 of type 2.
            if (sysmsg.SubType == 2)
            {
                var s = sysmsg.Prompt.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var conversationid = long.Parse(s[0]);
                var type = int.Parse(s[1]);
                hp.ResetItemBadgeAndRead(conversationid, type, sqLiteChatMessage);
            }
        }

        #endregion 系统消息处理

        /// <summary>
        /// 向消息发送队列添加一条消息
        /// </summary>
        /// <param name="sendingQueue"></param>
        private void PostToSendingQueue(SendingQueue sendingQueue)
        {
            // Normal, FileMessage, Vcard and the raw value 8 go to the regular queue. Every other
            // composite type goes to the big-file queue, including Image, Media, File and Audio,
            // which carry uploads.
            if (sendingQueue.CompositedType == (int)MessageCompositeType.Normal
                || sendingQueue.CompositedType == (int)MessageCompositeType.FileMessage
                || sendingQueue.CompositedType == (int)MessageCompositeType.Vcard
                || sendingQueue.CompositedType == 8
                )
            { _SendingQueue.Post(sendingQueue); }
            else
            { _BigFileSendingQueue.Post(sendingQueue); }
        }

        /// <summary>
        /// 恢复发送
        /// </summary>
        private void ResumeSending()
        {
            // Every row still in SendingQueue is reposted. A row stays there until the server echo
            // or a final failure removes it.
            var pendingRows = _sqliteConnection.Table<SendingQueue>().ToList();
            foreach (var task in pendingRows)
            {
                this.PostToSendingQueue(task);
            }
        }

        /// <summary>
        /// A message counts as sending while its SendingQueue row exists, keyed by client tracking
        /// id.
        /// </summary>
        public bool IsSending(long clientrackingid)
        {
            var tostat = _sqliteConnection.Find<SendingQueue>(clientrackingid);
            return tostat != null;
        }

        /// <summary>
        /// Uploads the local files a composite message refers to, rewrites arg.Content with the
        /// remote paths and sets FileStatus to 1. It then saves the queue row and copies the
        /// content into the stored chat message. Exceptions propagate to _PostMessage, where a
        /// ChatClientException fails the message at once.
        /// </summary>
        private async Task<bool> _PostMessageProcessCompositedType(SendingQueue arg)
        {
            if (arg.CompositedType == (int)MessageCompositeType.Image)
            {
                MessageImage image = JsonConvert.DeserializeObject<MessageImage>(arg.Content);
                if (image != null)
                {
                    if (arg.FileStatus != 0)
                    {
                        /*
                         * Received when task is resumed and the message has been updated 
                         * (i.e. the original task exited with exception)
                         */
                        return true;
                    }

                    // A missing local file throws ChatClientException, which makes _PostMessage
                    // fail the message immediately without retrying.
                    if (!File.Exists(image.MediaUrl))
                    {
                        throw new ChatClientException("上传失败：媒体文件已不存在");
                    }
                    var filename = Path.GetFileName(image.MediaUrl);
                    if (string.IsNullOrEmpty(filename))
                    {
                        filename = "Image.jpg";
                    }
                    using (var fs = new FileStream(image.MediaUrl, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var url = await AccessPointClient.File.UploadUserFileAsync(fs, filename, true, (sender, e) =>
                        {
                            // Percentage is transferred bytes over total bytes, rounded; for
                            // example, 512 of 2048 bytes reports 25.
                            this.FireEvent(ViewModelEventType.UploadProgress, new ProgressUpdatedEventArgs()
                            {
                                MessageTrackingId = arg.ClientTrackID,
                                Percentage = (int)Math.Round((double)e.TransferredBytes / (double)e.TotalBytes * 100, 0)
                            });
                        });
                        this.FireEvent(ViewModelEventType.ImageUpload, new ViewModelEventImageUpload() { RemoteImg = url.Path, LocalImg = image.MediaUrl });
                        image.MediaUrl = url.Path;
                        // FileStatus is set only after the upload has returned. A retry after a
                        // failed upload starts over, while a retry after this point skips the
                        // upload.
                        arg.FileStatus = 1;
                        arg.Content = JsonConvert.SerializeObject(image);
                    }
                }
            }
            else if (arg.CompositedType == (int)MessageCompositeType.Media)
            {
                MessageMediaBundle mediaBundle = JsonConvert.DeserializeObject<MessageMediaBundle>(arg.Content);
                if (mediaBundle != null)
                {
                    if (arg.FileStatus != 0)
                    {
                        /*
                         * Received when task is resumed and the message has been updated 
                         * (i.e. the original task exited with exception)
                         */
                        return true;
                    }

                    // Each media entry is uploaded and then its cover. The entry's Url ends up
                    // holding the cover's remote path, and the video's remote path is passed to
                    // the cover upload as OriginalFile.
                    foreach (var kv in mediaBundle.Media)
                    {
                        if (!File.Exists(kv.Url))
                        {
                            throw new ChatClientException("上传失败：媒体文件已不存在");
                        }

                        var origFile = "";
                        using (var fs = new FileStream(kv.Url, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            var filename = Path.GetFileName(kv.Url);
                            if (string.IsNullOrEmpty(filename))
                            {
                                filename = "video.mp4";
                            }

                            var url = await AccessPointClient.File.UploadUserFileAsync(fs, filename, true, (sender, e) =>
                            {
                                this.FireEvent(ViewModelEventType.UploadProgress, new ProgressUpdatedEventArgs()
                                {
                                    MessageTrackingId = arg.ClientTrackID,
                                    Percentage = (int)Math.Round((double)e.TransferredBytes / (double)e.TotalBytes * 100, 0)
                                });
                            });
                            origFile = url.Path;
                            this.FireEvent(ViewModelEventType.UploadStatus, null);
                        }


                        // ExtraInfo must hold a JSON list whose first string is the local cover
                        // path. An empty value, an empty list or a missing file throws
                        // ChatClientException.
                        if (string.IsNullOrWhiteSpace(arg.ExtraInfo))
                            throw new ChatClientException("上传失败：缩略图不存在，请重试或安装新版 app");
                        var thumb = JsonConvert.DeserializeObject<List<string>>(arg.ExtraInfo);
                        if (thumb.Count < 1)
                            throw new ChatClientException("上传失败：缩略图不存在，请重试或安装新版 app");

                        string coverPath = thumb[0];
                        if (!File.Exists(coverPath))
                        {
                            throw new ChatClientException("上传失败：缩略图不存在，请重试或安装新版 app");
                        }
                        using (var fs = new FileStream(coverPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            var coverUpload = await AccessPointClient.File.MultipartUploadUserMediaFileAsync(new APIUploadMediaFile
                            {
                                Type = (byte)APIUploadMediaFileTypes.Cover,
                                OriginalFile = origFile
                            }, fs, "cover.jpg", true);
                            kv.Url = coverUpload.Result.Path;
                            this.FireEvent(ViewModelEventType.UploadStatus, null);
                        }
                        this.FireEvent(ViewModelEventType.VideoThumbnailUpload, new ViewModelEventImageUpload() { RemoteImg = kv.Url, LocalImg = coverPath });
                    }
                    // Content and FileStatus are updated only after every entry has uploaded. An
                    // exception midway leaves FileStatus 0, so the next attempt uploads all
                    // entries again.
                    arg.Content = JsonConvert.SerializeObject(mediaBundle);
                    arg.FileStatus = 1;
                }
            }
            else if (arg.CompositedType == (int)MessageCompositeType.File)
            {
                MessageFileBundle fileBundle = JsonConvert.DeserializeObject<MessageFileBundle>(arg.Content);
                if (fileBundle != null)
                {
                    if (arg.FileStatus != 0)
                    {
                        /*
                         * Received when task is resumed and the message has been updated 
                         * (i.e. the original task exited with exception)
                         */
                        return true;
                    }

                    foreach (var kv in fileBundle.Files)
                    {
                        var localPath = kv.Url;
                        // The file is opened without an existence check. A missing file raises an
                        // IO exception, which _PostMessage treats as retryable, unlike a
                        // ChatClientException.
                        using (var fs = new FileStream(kv.Url, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            // The upload name is built from the entry's extension only.
                            var uploadedFile = await AccessPointClient.File.UploadUserFileAsync(fs, "temp." + kv.Ext, true, (sender, e) =>
                            {
                                this.FireEvent(ViewModelEventType.UploadProgress, new ProgressUpdatedEventArgs()
                                {
                                    MessageTrackingId = arg.ClientTrackID,
                                    Percentage = (int)Math.Round((double)e.TransferredBytes / (double)e.TotalBytes * 100, 0)
                                });
                            });
                            kv.Url = uploadedFile.Path;
                            this.FireEvent(ViewModelEventType.UploadStatus, null);
                            this.FireEvent(ViewModelEventType.ImageUpload, new ViewModelEventImageUpload() { RemoteImg = uploadedFile.Path, LocalImg = localPath });
                        }

                        // This break ends the loop after the first entry, so only the first file
                        // in the bundle is uploaded and rewritten.
                        break;
                    }

                    arg.Content = JsonConvert.SerializeObject(fileBundle);
                    arg.FileStatus = 1;
                }
            }
            else if (arg.CompositedType == (int)MessageCompositeType.Audio)
            {
                MessageVoice voicemsg = JsonConvert.DeserializeObject<MessageVoice>(arg.Content);
                if (voicemsg != null)
                {
                    if (arg.FileStatus != 0)
                    {
                        /*
                         * Received when task is resumed and the message has been updated 
                         * (i.e. the original task exited with exception)
                         */
                        return true;
                    }

                    var localPath = voicemsg.Url;
                    if (!File.Exists(voicemsg.Url))
                    {
                        throw new ChatClientException("上传失败：录音不存在");
                    }

                    using (var fs = new FileStream(voicemsg.Url, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var filename = Path.GetFileName(voicemsg.Url);
                        if (string.IsNullOrEmpty(filename))
                        {
                            filename = "Audio.m4a";
                        }

                        var url = await AccessPointClient.File.UploadUserFileAsync(fs, filename, true, (sender, e) =>
                        {
                            this.FireEvent(ViewModelEventType.UploadProgress, new ProgressUpdatedEventArgs()
                            {
                                MessageTrackingId = arg.ClientTrackID,
                                Percentage = (int)Math.Round((double)e.TransferredBytes / (double)e.TotalBytes * 100, 0)
                            });
                        });
                        voicemsg.Url = url.Path;
                        this.FireEvent(ViewModelEventType.UploadStatus, null);
                        this.FireEvent(ViewModelEventType.ImageUpload, new ViewModelEventImageUpload() { RemoteImg = url.Path, LocalImg = localPath });

                    }
                    arg.Content = JsonConvert.SerializeObject(voicemsg);
                    arg.FileStatus = 1;
                }
            }

            // Reached for every composite type, including those with no upload branch. The early
            // returns above skip this save.
            _sqliteConnection.Update(arg);

            // The stored chat message with the same client id gets the rewritten content, so it
            // refers to the remote files.
            var queuedMessage = this.GetMessageByClientId(arg.ClientTrackID);
            if (queuedMessage != null)
            {
                queuedMessage.Content = arg.Content;
                _sqliteConnection.Update(queuedMessage);
            }

            return true;
        }

        /// <summary>
        /// Big-file queue items use the same send loop as regular ones.
        /// </summary>
        private Task _PostBigFileMessage(SendingQueue arg)
        {
            return _PostMessage(arg);
        }

        /// <summary>
        /// Sends one queued message. It returns at once if the SendingQueue row is already gone;
        /// otherwise it keeps sending within a ten-minute window until the row disappears. When the
        /// window runs out, or a ChatClientException is raised, the row is deleted and the stored
        /// message is marked failed.
        /// </summary>
        private async Task _PostMessage(SendingQueue arg)
        {
            if (_sqliteConnection.Find<SendingQueue>(arg.ClientTrackID) == null)
            {
                return;
            }

            bool succeed = false;
            int nsent = 0;
            // Counts composite-processing failures that restart the time window. Only the first
            // two do, so upload failures get at most three windows.
            int compositeRetry = 0;
            bool firstStepDone = false;

            var st = DateTime.Now;

            // The limit is measured from st, which the composite retry handling can move forward.
            while ((DateTime.Now - st).TotalMinutes < 10)
            {
                try
                {
                    if (!firstStepDone)
                    {
                        // Normal and Vcard messages send their content directly. Every other type
                        // goes through the upload step, and firstStepDone stops later iterations
                        // from repeating it once it succeeds.
                        if (arg.CompositedType != (int)MessageCompositeType.Normal
                            && arg.CompositedType != (int)MessageCompositeType.Vcard
                            )
                        { //process media
                            try
                            {
                                firstStepDone = await _PostMessageProcessCompositedType(arg);
                                if (!firstStepDone)
                                {
                                    throw new InvalidOperationException();
                                }
                            }
                            catch
                            {
                                if (compositeRetry < 2)
                                {
                                    st = DateTime.Now;
                                    compositeRetry++;
                                }
                                throw;
                            }
                        }
                    }

                    // Resetting before sending means that only a set after this point can release
                    // the wait below.
                    MyMessageSent.Reset();
                    _chatClient.PostMessage(arg.Content, arg.ClientTrackID, arg.ReceiverID, arg.ReceiverType
                        , arg.Routeby
                        , arg.CompositedType
                        );

                    // Wait for server confirm
                    bool signaled = MyMessageSent.WaitOne(2000);
                    // Success is judged by the queue row being gone, not by the signal, because
                    // UpdateMyMessage sets the handle for the echo of any message. A signal while
                    // the row still exists just leads to another send.
                    if (_sqliteConnection.Find<SendingQueue>(arg.ClientTrackID) == null)
                    {
                        // Delete successful, processed
                        succeed = true;
                        break;
                    }
                    else
                    {
                        if (!signaled)
                        {
                            nsent++;
                        }

                        // After the fifth unsignaled wait, roughly ten seconds of waiting at two
                        // seconds each, the connection is rebuilt and the count starts again.
                        if (nsent > 4)
                        {
                            ReConnect(true);
                            nsent = 0;
                        }
                        // Continue to send
                    }
                }
                catch (ChatClientException _)
                {
                    // A ChatClientException is final: the row is removed and the message is marked
                    // failed at once, with no retry.
                    _sqliteConnection.Delete<SendingQueue>(arg.ClientTrackID);
                    MarkMessageSentError(arg.ClientTrackID);
                    FireEvent(ViewModelEventType.SendQueueStatusErrorUpdate, arg.ClientTrackID);

                    return;
                }
                catch (Exception ex)
                {
                    // Any other error is logged, followed by a one-second pause and a reconnect
                    // before the loop tries again. Errors from these steps are swallowed.
                    try
                    {
                        Logger.Error("Exception :" + ex.Message + ", " + ex.StackTrace);
                        await Task.Delay(1000);
                        ReConnect(true);
                    }
                    catch { }
                }
            }

            // Reached when the ten-minute window ran out without the queue row disappearing.
            if (!succeed)
            {
                _sqliteConnection.Delete<SendingQueue>(arg.ClientTrackID);
                MarkMessageSentError(arg.ClientTrackID);
                FireEvent(ViewModelEventType.SendQueueStatusErrorUpdate, arg.ClientTrackID);
            }
        }

        /// <summary>
        /// Marks the stored chat message with this client id as failed. Nothing happens when no
        /// such message exists.
        /// </summary>
        private void MarkMessageSentError(long clientid)
        {
            var m = GetMessageByClientId(clientid);
            if (m != null)
            {
                m.Status = SQLiteChatMessageStatus.Failed;
                _sqliteConnection.Update(m);

            }
        }
    }
}

/*
 * Keeps the home page's conversation items, staging each change in a dictionary keyed by (Type,
 * TypedID) that every reader checks before the table. Successive changes to one conversation
 * therefore build on each other before anything is written. Save drains the staged items under a
 * lock, writes them row by row on the shared connection and then raises Saved once per item. The
 * list queries call Save first so they see staged changes. Titles and the mute flag come from the
 * conversation's SessionPreferences row, then from the UserInfo or ChatGroupInfo tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellanex.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Bellanex.ChatClient.VM
{
    /// <summary>
    /// The conversation list of the home page, kept in the HomePage table: one item per
    /// conversation (Type = session type, TypedID = session id) with its title, last content,
    /// unread count (Score) and time. Changes made by OnNewMessage and its kin are held until
    /// Save(); the Save* and Set* calls write at once.
    /// </summary>
    public class HomePage
    {
        readonly SQLiteConnection _db;
        /// <summary>
        /// Staged items that are not yet written, keyed by (Type, TypedID) in that order. Every
        /// access takes this dictionary's lock.
        /// </summary>
        readonly Dictionary<(int, long), HomePageItem> _pending = new Dictionary<(int, long), HomePageItem>();

        public event EventHandler<HomePageUpdatedEventArgs> Saved;

        public long MyUid { get; set; }

        public HomePage(SQLiteConnection connection)
        {
            _db = connection;
        }

        public bool ShouldSave
        {
            get { lock (_pending) return _pending.Count > 0; }
        }

        /// <summary>
        /// The items are taken out and the dictionary cleared under the lock, and the rows are
        /// written after the lock is released, so other threads can stage new changes while the
        /// writes run.
        /// </summary>
        public void Save()
        {
            List<HomePageItem> items;
            lock (_pending)
            {
                items = _pending.Values.ToList();
                _pending.Clear();
            }
            if (items.Count == 0)
                return;
            // Row by row: the connection is shared across threads, and a transaction here would
            // share its savepoints with another thread's ("savePoint is not valid").
            foreach (var item in items)
                _db.InsertOrReplace(item);
            // Saved is raised only after every row of the batch has been written, so a handler
            // that reads the table sees the whole batch.
            foreach (var item in items)
                RaiseSaved(item);
        }

        public int GetTotalUnread()
        {
            lock (_pending)
            {
                // Stored rows that have a staged copy are skipped and the staged copy counts
                // instead. Stored A = 2 and B = 3 with a staged B = 0 give 2, not 5.
                var stored = _db.Table<HomePageItem>().ToList().Where(x => !_pending.ContainsKey((x.Type, x.TypedID)));
                return stored.Concat(_pending.Values).Sum(x => x.Score);
            }
        }

        public List<HomePageItem> GetHomePageItems()
        {
            // Writes the staged changes first so the query reflects them; the top-level items are
            // those with ParentType -1, newest first.
            Save();
            return _db.Table<HomePageItem>().Where(x => x.ParentType == -1).OrderByDescending(x => x.UpdateTime).ToList();
        }

        public List<HomePageItem> GetNestedItems(HomeItemType parentType)
        {
            Save();
            int parent = (int)parentType;
            // Returns the items placed under an entry, such as group items that
            // CreateAnnouncementEntry moved under the announcements list.
            return _db.Table<HomePageItem>().Where(x => x.ParentType == parent).OrderByDescending(x => x.UpdateTime).ToList();
        }

        /// <summary>The preview text of a message as the list shows it.</summary>
        public string GetContentFromMessage(SQLiteChatMessage msg)
        {
            if (msg == null)
                return string.Empty;
            // For system messages the preview is the notification's Prompt; content that does not
            // parse as JSON is shown raw.
            if (msg.Type == MessageTypes.SystemMessage)
            {
                try
                {
                    return JsonConvert.DeserializeObject<SystemNotificationMessage>(msg.Content)?.Prompt ?? string.Empty;
                }
                catch (JsonException)
                {
                    return msg.Content ?? string.Empty;
                }
            }
            try
            {
                // Each rich type gets a short tag, and the types that carry text append their
                // title or reply. A JSON error, or a type not listed here, falls through to the
                // raw content below.
                switch ((CompositedMessageType)msg.CompositedContent)
                {
                    case CompositedMessageType.Images:
                    case CompositedMessageType.ImageBundle:
                        return "[图片]";
                    case CompositedMessageType.Zhihui:
                        return "[知会]" + JsonConvert.DeserializeObject<MessageZhihui>(msg.Content)?.Title;
                    case CompositedMessageType.PlainTextWithAt:
                        return ExpandAtMessage(JsonConvert.DeserializeObject<MessagePlainTextWithAt>(msg.Content));
                    case CompositedMessageType.MediaBundle:
                        return "[视频]";
                    case CompositedMessageType.FileBundle:
                        return "[文件]";
                    case CompositedMessageType.Audio:
                        return "[语音]";
                    case CompositedMessageType.QuoteReply:
                        return JsonConvert.DeserializeObject<QuoteMessage>(msg.Content)?.Reply ?? string.Empty;
                    case CompositedMessageType.WebsitePreview:
                        return "[链接]" + JsonConvert.DeserializeObject<WebsitePreviewMessage>(msg.Content)?.Title;
                    case CompositedMessageType.MultiPartTextMessage:
                        return "[消息]";
                }
            }
            catch (JsonException)
            {
            }
            return msg.Content ?? string.Empty;
        }

        /// <summary>The plain text of a message with its mentions written as "@name".</summary>
        public string ExpandAtMessage(MessagePlainTextWithAt message)
        {
            if (message?.PlainText == null)
                return string.Empty;
            var text = message.PlainText;
            if (message.Uids == null)
                return text;
            // Mentions are inserted from the highest position down so that the earlier positions
            // stay valid. "hi there" with A at 0 and B at 3 gives "hi @B there" and then "@A hi @B
            // there". Positions outside 0..length are skipped, and a missing DispName falls back
            // to the uid number.
            foreach (var at in message.Uids.Where(x => x.Position >= 0 && x.Position <= message.PlainText.Length).OrderByDescending(x => x.Position))
                text = text.Insert(at.Position, "@" + (at.DispName ?? at.Uid.ToString()) + " ");
            return text;
        }

        /// <summary>Puts a message at the top of its conversation; an unread one adds to the badge.</summary>
        public void OnNewMessage(long sessionId, byte sessionType, string content, SQLiteChatMessage msg, bool unread = true)
        {
            lock (_pending)
            {
                // Builds on the staged or stored item, or on a new one; the change is only staged
                // and is written at the next Save.
                var item = GetItemForChange(sessionId, sessionType) ?? NewItem(sessionId, sessionType);
                item.Content = content;
                // Unread messages get priority 1000 and read ones 500, the same 1000 that NewItem
                // starts with.
                item.ContentPriority = (short)(unread ? 1000 : 500);
                // The message's own time is used when it is positive; otherwise the current time.
                // UpdateTime only moves forward, so a late, older message does not push the
                // conversation down the list.
                long time = msg != null && msg.TimeStamp > 0 ? msg.TimeStamp : DateTime.UtcNow.ToFileTimeUtc();
                if (time > item.UpdateTime)
                    item.UpdateTime = time;
                if (unread)
                {
                    item.Score++;
                    // The badge is highlighted unless the conversation is muted (MuteSession turns it off).
                    item.IsScoreHighlight = !(Preferences(sessionId, sessionType)?.IsMuted ?? false);
                }
                // A new item whose user or group was unknown when it was created picks up its
                // title once one can be found.
                if (string.IsNullOrEmpty(item.Title))
                    item.Title = GetTitle(sessionId, sessionType);
                _pending[(item.Type, item.TypedID)] = item;
            }
        }

        public void SetHomePageItemContentPriority(long id, byte type, short priority)
        {
            lock (_pending)
            {
                // A conversation with no item is left as is; no item is created.
                var item = GetItemForChange(id, type);
                if (item == null)
                    return;
                item.ContentPriority = priority;
                _pending[(item.Type, item.TypedID)] = item;
            }
        }

        /// <summary>Clears a conversation's unread count; true when there was one to clear.</summary>
        public bool ClearHomePageItemScore(long id, HomeItemType type)
        {
            HomePageItem item;
            lock (_pending)
            {
                item = GetItemForChange(id, (int)type);
                // Returns false without staging when the score is already 0 and the badge is not
                // highlighted. Otherwise the change is saved at once, so Saved fires.
                if (item == null || (item.Score == 0 && !item.IsScoreHighlight))
                    return false;
                item.Score = 0;
                item.IsScoreHighlight = false;
                _pending[(item.Type, item.TypedID)] = item;
            }
            Save();
            return true;
        }

        /// <summary>The conversation was read on another device of the user.</summary>
        public void ResetItemBadgeAndRead(long conversationId, int type, SQLiteChatMessage msg)
        {
            lock (_pending)
            {
                var item = GetItemForChange(conversationId, type);
                // Unlike ClearHomePageItemScore, an item with Score 0 is left alone even when
                // highlighted, and the change is only staged, not saved.
                if (item == null || item.Score == 0)
                    return;
                item.Score = 0;
                item.IsScoreHighlight = false;
                _pending[(item.Type, item.TypedID)] = item;
            }
        }

        public HomePageItem SetHighlight(long id, int type, bool highlight)
        {
            HomePageItem item;
            lock (_pending)
            {
                // Returns null for an unknown conversation; otherwise the item is saved at once
                // and returned with its new highlight.
                item = GetItemForChange(id, type);
                if (item == null)
                    return null;
                item.IsScoreHighlight = highlight;
                _pending[(item.Type, item.TypedID)] = item;
            }
            Save();
            return item;
        }

        public HomePageItem GetHomePageItem(long id, byte type, out ObjectID objectId)
        {
            // objectId is filled even when no item exists and null is returned. A staged item is
            // returned in preference to the stored row.
            objectId = new ObjectID() { Uid = id, UidType = type };
            lock (_pending)
                return GetItemForChange(id, type);
        }

        /// <summary>A new item for the conversation of the message (not stored until saved).</summary>
        public HomePageItem NewHomePageItem(SQLiteChatMessage msg)
        {
            // The item is neither staged nor stored; SaveHomePageItem stores it.
            return NewItem(msg.SessionID, msg.SessionType);
        }

        public void SaveHomePageItem(HomePageItem item)
        {
            // Replaces any staged version of the same conversation. The Save that follows writes
            // every staged item, not only this one.
            lock (_pending)
                _pending[(item.Type, item.TypedID)] = item;
            Save();
        }

        public void DeleteHomePageItem(long id, int type)
        {
            // The staged copy is dropped first, so a later Save cannot write the deleted item
            // back.
            lock (_pending)
                _pending.Remove((type, id));
            _db.Execute("DELETE FROM HomePage WHERE Type = ? AND TypedID = ?", type, id);
        }

        /// <summary>The conversation's messages were deleted: the item stays, emptied.</summary>
        public void CleanSession(long id, byte type)
        {
            lock (_pending)
            {
                // Title, time and parent stay; only the preview and the unread badge are emptied.
                var item = GetItemForChange(id, type);
                if (item == null)
                    return;
                item.Content = string.Empty;
                item.Score = 0;
                item.IsScoreHighlight = false;
                _pending[(item.Type, item.TypedID)] = item;
            }
        }

        public void RemarkNameChanged(long id, byte type)
        {
            lock (_pending)
            {
                var item = GetItemForChange(id, type);
                if (item == null)
                    return;
                // Recomputes the title, so a name set in the conversation's preferences takes
                // precedence over the user's or group's own.
                item.Title = GetTitle(id, type);
                _pending[(item.Type, item.TypedID)] = item;
            }
        }

        /// <summary>
        /// A new announcement: its group's item is put under the announcements entry
        /// (YaoqunzhihuiList), showing the announcement and counting it as unread.
        /// </summary>
        public void CreateAnnouncementEntry(ZhihuiInfo announcement)
        {
            lock (_pending)
            {
                // The group's item moves under the announcements entry (ParentType and ParentID),
                // which takes it off the top-level list that GetHomePageItems returns. Its score
                // rises, but its highlight is left as it was.
                var item = GetItemForChange(announcement.ChatId, (int)UidType.GroupChat) ?? NewItem(announcement.ChatId, (int)UidType.GroupChat);
                item.ParentType = (int)HomeItemType.YaoqunzhihuiList;
                item.ParentID = -1;
                item.Content = announcement.Title;
                if (announcement.Timestamp > item.UpdateTime)
                    item.UpdateTime = announcement.Timestamp;
                item.Score++;
                _pending[(item.Type, item.TypedID)] = item;

                // The list entry is the one DatabaseMigration seeds with TypedID -1. If it is
                // missing, only the group's item changes.
                var list = GetItemForChange(-1, (int)HomeItemType.YaoqunzhihuiList);
                if (list != null)
                {
                    list.Content = announcement.Title;
                    list.IsScoreHighlight = true;
                    if (announcement.Timestamp > list.UpdateTime)
                        list.UpdateTime = announcement.Timestamp;
                    _pending[(list.Type, list.TypedID)] = list;
                }
            }
        }

        HomePageItem GetItemForChange(long id, int type)
        {
            // The caller must hold the lock on _pending. The staged copy wins, so changes made
            // before a Save stack on one another.
            if (_pending.TryGetValue((type, id), out var pending))
                return pending;
            return _db.Table<HomePageItem>().Where(x => x.Type == type && x.TypedID == id).FirstOrDefault();
        }

        HomePageItem NewItem(long id, int type)
        {
            // Score and the parent fields keep their defaults; the time is now and the priority
            // 1000.
            return new HomePageItem()
            {
                Type = type,
                TypedID = id,
                Title = GetTitle(id, type),
                Content = string.Empty,
                UpdateTime = DateTime.UtcNow.ToFileTimeUtc(),
                ContentPriority = 1000
            };
        }

        /// <summary>The conversation's preferences row (its name, mute ...), or null.</summary>
        SessionPreferences Preferences(long id, int type)
        {
            var sessionType = (UidType)type;
            // Returns the first preferences row for this type and id, or null when the
            // conversation has none.
            return _db.Find<SessionPreferences>(x => x.SessionType == sessionType && x.SessionId == id);
        }

        /// <summary>The name the user gave the conversation, else the user's or the group's own.</summary>
        string GetTitle(long id, int type)
        {
            var prefs = Preferences(id, type);
            // A blank PreferredName counts as none. For a user whose OriginalDisplayName is blank,
            // Name is used. Unknown users and groups, and other types, give null.
            if (!string.IsNullOrWhiteSpace(prefs?.PreferredName))
                return prefs.PreferredName;
            if (type == (int)UidType.User)
            {
                var user = _db.Find<UserInfo>(id);
                return string.IsNullOrWhiteSpace(user?.OriginalDisplayName) ? user?.Name : user.OriginalDisplayName;
            }
            if (type == (int)UidType.GroupChat)
                return _db.Find<ChatGroupInfo>(id)?.OriginalName;
            return null;
        }

        string GetAvatar(long id, int type)
        {
            if (type == (int)UidType.User)
                return _db.Find<UserInfo>(id)?.AvatarUri;
            if (type == (int)UidType.GroupChat)
                return _db.Find<ChatGroupInfo>(id)?.Avatar;
            return null;
        }

        void RaiseSaved(HomePageItem item)
        {
            // UpdateTime is a UTC file time; FromFileTime yields the same instant with the local
            // offset.
            Saved?.Invoke(this, new HomePageUpdatedEventArgs()
            {
                ConversationId = item.TypedID,
                ConversationType = item.Type,
                Title = item.Title,
                Timestamp = DateTimeOffset.FromFileTime(item.UpdateTime),
                Avatar = GetAvatar(item.TypedID, item.Type)
            });
        }
    }
}

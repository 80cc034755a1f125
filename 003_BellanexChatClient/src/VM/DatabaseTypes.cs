/*
 * Defines the records the chat client keeps in its local SQLite store through sqlite-net
 * attributes, alongside plain classes without table attributes that hold structured content such
 * as files, images, media, voice, quotes and link previews. Each table class declares its key in
 * attributes, either a single [PrimaryKey] or a named composite unique index, so one row can exist
 * per key value or key pair. Static FromWebResponse and FromAppLink factories copy fields from API
 * or app-link models into these records, and ZhihuiInfo.ToMessage turns a stored row back into a
 * message object. Nothing in these types opens or queries the database; callers load and save the
 * rows.
 */
using AccessPoint.API.Models;
using Bellanex.Interfaces;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using V1 = AccessPoint.API.V1.Models;

namespace Bellanex.ChatClient.VM
{
    /// <summary>
    /// Carries no [Table] or key attribute, unlike the persisted classes below; it only pairs a
    /// user id with a store visibility value.
    /// </summary>
    public class AccountPreferences
    {
        public long UserId { get; set; }
        public StoreVisibility StoreVisibility { get; set; }
    }

    /// <summary>
    /// Stored in table AddFriendsRequests, one row per requesting user.
    /// </summary>
    [Table("AddFriendsRequests")]
    public class AddFriendsRequest
    {
        /// <summary>
        /// Uid is the primary key, so a second request row with the same Uid conflicts with the
        /// first instead of adding another.
        /// </summary>
        [PrimaryKey]
        public long Uid { get; set; }
        public string Introduce { get; set; }//申请人介绍
        public long InstanceReceiveTime { get; set; }//最新消息接收时间
        public long PreviousInstanceTime { get; set; }//上一次消息接收时间
        /// <summary>
        /// The index on RequestTime lets queries that filter or sort by request time avoid scanning
        /// the table.
        /// </summary>
        [Indexed]
        public long RequestTime { get; set; }//申请时间
        public int Status { get; set; }
    }

    /// <summary>
    /// Stored in table Prompts; Catalog is the key, so each catalog holds exactly one PromptNumber.
    /// </summary>
    [Table("Prompts")]
    public class PromptNum
    {
        [PrimaryKey]
        public int Catalog { get; set; }
        public int PromptNumber { get; set; }
    }

    [Table("AnnouncementFeedback")]
    public class AnnouncementUserResponse
    {
        /// <summary>
        /// AnnouncementId and UserId form one unique composite index, so each user has at most one
        /// stored response per announcement.
        /// </summary>
        [Indexed(Name = "AnnouncementFeedback_Index", Order = 1, Unique = true)]
        public long AnnouncementId { get; set; }
        [Indexed(Name = "AnnouncementFeedback_Index", Order = 2, Unique = true)]
        public long UserId { get; set; }
        public ResponseType ResponseType { get; set; }
        /// <summary>
        /// New instances start at -1 rather than 0 unless the caller sets a value.
        /// </summary>
        public long LastUpdated { get; set; } = -1;
    }

    /// <summary>
    /// Stored in table GInfo and keyed by GID; rows are built by the factories below from API
    /// responses or app links.
    /// </summary>
    [Table("GInfo")]
    public class ChatGroupInfo
    {
        [PrimaryKey]
        public long GID
        {
            get; set;


        }
        public string OriginalName { get; set; }
        public string Avatar { get; set; }
        public ChatGroupType ChatGroupType { get; set; }

        public long? School_ID { get; set; }

        public long? School_Class_ID { get; set; }

        public bool IsGroupPushDisabled { get; set; }

        /// <summary>
        /// Set from the first and last mute time range in FromWebResponse, and 0 when the response
        /// has no ranges.
        /// </summary>
        public int GroupPushDisabledStartAt { get; set; }
        public int GroupPushDisabledEndAt { get; set; }

        public bool IsMessagingRestricted { get; set; }

        public long? ZhihuiId { get; set; }

        /// <summary>
        /// Indicates the parent Chat Group.
        /// </summary>
        public long? MasterGroupId { get; set; }
        /// <summary>
        /// Indicates cached / synchronized state.
        /// </summary>
        public ChatGroupStatus Status { get; set; }

        /// <summary>
        /// Chat Group info and members array read / write version.
        /// </summary>
        public long Version { get; set; }

        /// <summary>
        /// This and the two flags below are filled only when the API response carries Settings.
        /// </summary>
        public long AddUserPolicy { get; set; }
        public bool AreMembersInvisible { get; set; }
        public bool IsFriendingRestricted { get; set; }

        // After migration, this field will always be null;
        [Obsolete("After migration, this field will always be null;"), Ignore]
        public string Name { get { return null; } }


        // After migration, this field will always be false;
        [Obsolete("After migration, this field will always be false;")]
        public bool IsthereRemarkName { get; set; }

        // After migration, this field will always be null;
        [Obsolete("After migration, this field will always be null;")]
        public string RemarkName { get; set; }

        // After migration, this field will always be false;
        [Obsolete("After migration, this field will always be false;")]
        public byte Mute { get; set; }

        // After migration, this field will always be false;
        [Obsolete("After migration, this field will always be false;")]
        public byte ShowName { get; set; }

        /// <summary>
        /// The explicit cast simply delegates to FromWebResponse, so both forms give the same
        /// record.
        /// </summary>
        public static explicit operator ChatGroupInfo(APIGroupChatInfo response) => FromWebResponse(response);

        /// <summary>
        /// Copies identity fields first, then group settings, returning early at each point where
        /// the response has nothing more to copy.
        /// </summary>
        public static ChatGroupInfo FromWebResponse(APIGroupChatInfo response)
        {
            var rc = new ChatGroupInfo()
            {
                GID = response.GID,
                ChatGroupType = response.ChatGroupType,
                OriginalName = response.Name,
                Avatar = response.Avatar,
                School_ID = response.School_ID,
                School_Class_ID = response.School_Class_ID,
                ZhihuiId = response.ZhiHui_ID,
                MasterGroupId = response.Top_Chat_Group_ID,
            };

            // Without Settings, the policy, restriction, push flags and mute window all keep their
            // defaults (0 or false).
            if (response.Settings == null) return rc;

            rc.AddUserPolicy = response.Settings.AddUserPolicy;
            rc.AreMembersInvisible = response.Settings.MemberInvisible;
            // A restricted group is one whose members could not view member info (the flag the
            // client sends as CouldNotViewMemberInfo), so CouldViewMemberInfo is negated.
            rc.IsFriendingRestricted = !response.Settings.CouldViewMemberInfo;

            rc.IsMessagingRestricted = response.Settings.RejectButAdmin;
            rc.IsGroupPushDisabled = response.Settings.MuteButAdmin;

            // When MuteUtcTime is null, Count is null and null > 0 is false, so null and empty
            // lists both return here with the mute window left at 0.
            if (!(response.Settings.MuteUtcTime?.Count > 0)) return rc;
            // With ranges {From 1000, To 2000} and {From 5000, To 6000}, start becomes 1000 and
            // end becomes 6000, covering the span from the first range to the last.
            rc.GroupPushDisabledStartAt = response.Settings.MuteUtcTime.First().FromMillisecond;
            rc.GroupPushDisabledEndAt = response.Settings.MuteUtcTime.Last().ToMillisecond;

            return rc;


        }
        /// <summary>
        /// Fills only id, name and avatar and marks the row Cached; ChatGroupType, school ids and
        /// settings stay at their defaults.
        /// </summary>
        public static ChatGroupInfo FromAppLink(AppLink.AppLink_ChatGroupInfo_V1 info)
        {
            return new ChatGroupInfo()
            {
                GID = info.Chat_Group_ID,
                OriginalName = info.Name,
                Avatar = info.Avatar,
                Status = ChatGroupStatus.Cached
            };
        }

        /// <summary>
        /// Same as the V1 overload, but also copies School_ID.
        /// </summary>
        public static ChatGroupInfo FromAppLink(AppLink.AppLink_ChatGroupInfo_V2 info)
        {
            return new ChatGroupInfo()
            {
                GID = info.Chat_Group_ID,
                OriginalName = info.Name,
                Avatar = info.Avatar,
                School_ID = info.School_ID,
                Status = ChatGroupStatus.Cached
            };
        }

    }

    /// <summary>
    /// Stored in table Contacts, one phone number per Uid.
    /// </summary>
    [Table("Contacts")]
    public class ContactItem
    {
        [PrimaryKey]
        public long Uid { get; set; }
        public string MobilePhone { get; set; }

        public static ContactItem FromWebResponse(APIUserInfo user) => new ContactItem() { Uid = user.Uid, MobilePhone = user.MobileNum };
    }

    /// <summary>
    /// Stored in table Properties; Release is the primary key, so there is one row per Release
    /// value.
    /// </summary>
    [Table("Properties")]
    public class DatabaseProperties
    {
        [PrimaryKey]
        public int Release { get; set; }
        public long Database { get; set; }
        public long Contacts { get; set; }
        /// <summary>
        /// Marked obsolete but not [Ignore], so sqlite-net still maps it as a column.
        /// </summary>
        [Obsolete]
        public long Groups { get; set; }
        public long Schools { get; set; }
    }

    [Table("Drafts")]
    public class Draft
    {
        /// <summary>
        /// SessionId and SessionType form one unique index, so a session has at most one draft, and
        /// equal ids of different session types stay separate.
        /// </summary>
        [Indexed(Name = "Draft_Index", Order = 1, Unique = true)]
        public long SessionId { get; set; }
        [Indexed(Name = "Draft_Index", Order = 2, Unique = true)]
        public byte SessionType { get; set; }
        public string Message { get; set; }
        public byte CompositedType { get; set; }
    }

    [Table("GroupMembers")]
    public class GroupMember
    {
        /// <summary>
        /// Gid and Uid together are unique, so a user appears at most once per group.
        /// </summary>
        [Indexed(Name = "GroupMember_Index", Order = 1, Unique = true)]
        public long Gid { get; set; }
        [Indexed(Name = "GroupMember_Index", Order = 2, Unique = true)]
        public long Uid { get; set; }
        public string Nickname { get; set; }
        public bool IsAdmin { get; set; }

        public byte Role { get; set; }
    }

    [Table("HomePage")]
    public class HomePageItem
    {
        /// <summary>
        /// Type and TypedID together identify a home page entry uniquely.
        /// </summary>
        [Indexed(Name = "HomePage_Index", Order = 1, Unique = true)]
        public int Type { get; set; }

        [Indexed(Name = "HomePage_Index", Order = 2, Unique = true)]
        public long TypedID { get; set; }

        public string Title { get; set; }
        public string Content { get; set; }
        public int Score { get; set; }
        public bool IsScoreHighlight { get; set; }
        public string HighlightInContent { get; set; }
        /// <summary>
        /// UpdateTime and ContentPriority each have their own index for ordering or filtering the
        /// home page list.
        /// </summary>
        [Indexed]
        public long UpdateTime { get; set; }
        [Indexed]
        public short ContentPriority { get; set; }
        /// <summary>
        /// ParentType and ParentID share a non-unique index, so many items can point to one parent;
        /// both default to -1 when no parent is set.
        /// </summary>
        [Indexed(Name = "HomePage_Parent", Order = 1)]
        public int ParentType { get; set; } = -1;
        [Indexed(Name = "HomePage_Parent", Order = 2)]
        public long ParentID { get; set; } = -1;
    }

    public class MessageFileBundle
    {
        public List<UserFile> Files { get; set; }
    }
    public class UserFile
    {
        public string Name { get; set; }
        public string Ext { get; set; }
        public string Url { get; set; }
    }

    public class MessageImage
    {
        public int Type { get; set; }
        public byte[] Thumbnail { get; set; }
        public string MediaUrl { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class MessageMediaBundle
    {
        public List<Media> Media { get; set; }
    }

    public class Media
    {
        public MediaType Type { get; set; }
        public string Url { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    /// <summary>
    /// Stored in table MessageSequence, keyed on LowerBound, so each lower bound has one
    /// UpperBound.
    /// </summary>
    [Table("MessageSequence")]
    public class MessageSequence
    {
        [PrimaryKey]
        public long LowerBound { get; set; }
        public long UpperBound { get; set; }
    }

    public class MessageVoice
    {
        public string Tag { get; set; }
        public string Url { get; set; }
        public double Seconds { get; set; }
    }

    public class QuoteMessage
    {
        /// <summary>
        /// Serialized and read from JSON under the key "Ref", not the property name.
        /// </summary>
        [JsonProperty("Ref")]
        public long ReferencedMessageId { get; set; }
        public string Reply { get; set; }
    }

    /// <summary>
    /// Stored in table School, keyed by SchooldID.
    /// </summary>
    [Table("School")]
    public class School
    {
        [PrimaryKey]
        public long SchooldID { get; set; }

        public string DisplayName { get; set; }

        public Models.Common.UserRoleInSchool Roles { get; set; }

        public string Avatar { get; set; }

        public StoreVisibility StoreVisibility { get; set; }

        /// <summary>
        /// A null roles argument becomes the default UserRoleInSchool value; StoreVisibility and
        /// Avatar are left unset.
        /// </summary>
        public static School FromWebResponse(APISchoolInfo response, Models.Common.UserRoleInSchool? roles) => new School() { SchooldID = response.School_ID, DisplayName = response.DisplayName, Roles = roles ?? default(Models.Common.UserRoleInSchool) };
        /// <summary>
        /// StoreOptions is cast directly to StoreVisibility, so its numeric values must match that
        /// enum's members.
        /// </summary>
        public static School FromWebResponse(APISchool response) => new School() { SchooldID = response.SchoolID, DisplayName = response.DisplayName, Roles = response.Roles, StoreVisibility = (StoreVisibility)response.StoreOptions };

        /// <summary>
        /// A missing School_ID is stored as -1.
        /// </summary>
        public static School FromAppLink(AppLink.AppLink_ChatGroupInfo_V2 info) => new School() { SchooldID = info.School_ID ?? -1, DisplayName = info.School_Name, Avatar = info.School_Avatar };

        public static School FromAppLink(AppLink.AppLink_SchoolInfo_V1 info) => new School() { SchooldID = info.School_ID, DisplayName = info.Name, Avatar = info.Avatar };
    }


    /// <summary>
    /// Queued outgoing items keyed by ClientTrackID; receiver id and type are indexed separately
    /// for lookups by receiver.
    /// </summary>
    [Table("SendingQueue")]
    public class SendingQueue
    {
        [Indexed]
        public long ReceiverID { get; set; }
        [Indexed]
        public byte ReceiverType { get; set; }
        public string Content { get; set; }
        public byte CompositedType { get; set; }
        public byte FileStatus { get; set; }
        public int Reserved1 { get; set; }
        public string Reserved2 { get; set; }
        public string ExtraInfo { get; set; }
        public long Routeby { get; set; }
        [PrimaryKey]
        public long ClientTrackID { get; set; }
        public long SentBytes { get; set; }
        public long TotalBytes { get; set; }
    }

    /// <summary>
    /// Stored in table UserFigures; SessionType and SessionId together are unique, giving one
    /// preference row per session.
    /// </summary>
    [Table("UserFigures")]
    public class SessionPreferences
    {
        [Indexed(Name = "SessionPrefsIndex", Order = 1, Unique = true)]
        public UidType SessionType { get; set; }
        [Indexed(Name = "SessionPrefsIndex", Order = 2, Unique = true)]
        public long SessionId { get; set; }

        public string PreferredName { get; set; }
        public bool IsMuted { get; set; }
        public bool ShowFrom { get; set; }

        /// <summary>
        /// Muted and ShowName count as true only when they equal 1; any other value, such as 0 or
        /// 2, gives false.
        /// </summary>
        public static SessionPreferences FromWebResponse(APIUserFigure userFigure) => new SessionPreferences()
        {
            SessionId = userFigure.Id,
            SessionType = userFigure.IdType,
            PreferredName = userFigure.DisplayName,
            IsMuted = userFigure.Muted == 1,
            ShowFrom = userFigure.ShowName == 1
        };
    }

    /// <summary>
    /// Has no [Table] attribute, so sqlite-net names its table after the class; InstanceReceiveTime
    /// is the primary key, so two messages with the same receive time conflict.
    /// </summary>
    public class SQLiteChatMessage
    {
        public byte Type { get; set; }
        public byte CompositedContent { get; set; }


        public string Content { get; set; }


        public long SenderID { get; set; }


        public byte SenderType { get; set; }


        public long ReceiverID { get; set; }


        public byte ReceiverType { get; set; }


        [Indexed]
        public long SessionID { get; set; }


        [Indexed]
        public byte SessionType { get; set; }

        [Indexed]
        public int Status { get; set; }

        [Indexed]
        public long ClientTrackID { get; set; }


        [Indexed]
        public long TimeStamp { get; set; }


        [PrimaryKey]
        public long InstanceReceiveTime { get; set; }
        public long PreviousMessage { get; set; }


        /// <summary>
        /// Copies the message header fields; SessionID, SessionType, Status, ClientTrackID and
        /// PreviousMessage are not set here and stay at their defaults for the caller to fill.
        /// </summary>
        public static SQLiteChatMessage FromClientMessage(Chat.Common.Protocol.MessageForClient response)
        {
            var rc = new SQLiteChatMessage()
            {
                InstanceReceiveTime = response.InstanceReceiveTime,
                CompositedContent = response.CompositedContent,
                ReceiverID = response.ReceiverID,
                ReceiverType = response.ReceiverType,
                SenderID = response.SenderID,
                SenderType = response.SenderType,
                TimeStamp = response.TimeStamp,
                Type = response.Type
            };

            // Content arrives as bytes and is decoded as UTF-8 text.
            try
            {
                rc.Content = System.Text.Encoding.UTF8.GetString(response.Content);
            }
            catch
            {
                // Any exception during decoding, for example from a null Content, replaces the
                // body with a fixed fallback notice, so the method still returns a message.
                rc.Content = "〔系统提示〕" + Environment.NewLine + "当前版本不支持此消息格式，请升级客户端后查看！";
            }

            return rc;
        }
    }

    /// <summary>
    /// Stored in table UserInfoCache, keyed by Uid.
    /// </summary>
    [Table("UserInfoCache")]
    public class UserInfo
    {
        [PrimaryKey]
        public long Uid { get; set; }
        public string Name { get; set; }
        public string OriginalDisplayName { get; set; }
        public string AvatarUri { get; set; }
        public long RouteBy { get; set; }


        // After migration, this property will always be null.
        [Obsolete("After migration, this property will always be null."), Ignore]
        public string DisplayName { get { return null; } }

        // After migration, this property will always be false.
        [Obsolete("After migration, this property will always be false.")]
        public bool IsthereRemarkName { get; set; }

        // After migration, this property will always be null.
        [Obsolete("After migration, this property will always be null.")]
        public string RemarkName { get; set; }

        // After migration, this property will always be false.
        [Obsolete("After migration, this property will always be false.")]
        public byte Mute { get; set; }

        // After migration, this property will always be null.
        [Obsolete("After migration, this property will always be null.")]
        public string PhoneticName { get; set; }

        /// <summary>
        /// RouteBy is 0 for plain user info, while the school overload below stores the school id
        /// there.
        /// </summary>
        public static UserInfo FromWebResponse(APIUserInfo response) => new UserInfo() { Uid = response.Uid, Name = response.Name, OriginalDisplayName = response.DisplayName, AvatarUri = response.AvatarUri, RouteBy = 0 };
        public static UserInfo FromWebResponse(V1.APIUserInfoInSchool response, long schoolId) => new UserInfo() { Uid = response.Uid, Name = response.Name, OriginalDisplayName = response.DisplayName, AvatarUri = response.AvatarUri, RouteBy = schoolId };

        /// <summary>
        /// RouteBy is not set here, so it stays at 0 as with the plain web response.
        /// </summary>
        public static UserInfo FromAppLink(AppLink.AppLink_UserInfo_V2 info) => new UserInfo()
        {
            Name = info.UserName,
            OriginalDisplayName = info.DisplayName,
            Uid = info.User_ID,
            AvatarUri = info.Avatar
        };
    }

    /// <summary>
    /// Properties that are null are left out of the serialized JSON.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class WebsitePreviewMessage
    {
        public Uri Favicon { get; set; }
        public Uri Website { get; set; }
        public string Title { get; set; }
        public string Digest { get; set; }
    }

    /// <summary>
    /// Stored in table ZhihuiInfo, keyed by ZhihuiID and indexed on ChatId for lookups by chat.
    /// </summary>
    [Table("ZhihuiInfo")]
    public class ZhihuiInfo
    {
        [PrimaryKey]
        public long ZhihuiID { get; set; }

        [Indexed]
        public long ChatId { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public long Timestamp { get; set; }

        public long SenderUid { get; set; }

        public int ContentType { get; set; }

        public bool RequiresConfirmation { get; set; }

        /// <summary>
        /// FromWebResponse does not set Expand, so rows built from responses start at 1.
        /// </summary>
        public int Expand { get; set; } = 1;

        /// <summary>
        /// RequiresConfirmation is true only when RequireConfirm equals 1.
        /// </summary>
        public static ZhihuiInfo FromWebResponse(APINotificationDetailInfo response) => new ZhihuiInfo()
        {
            ZhihuiID = response.ID,
            ChatId = response.ChatGroup_ID,
            SenderUid = response.Sender,
            Title = response.Title,
            Content = response.Content,
            ContentType = response.ContentType,
            Timestamp = response.CreatedTime,
            RequiresConfirmation = response.RequireConfirm == 1,
        };

        /// <summary>
        /// Content longer than 320 characters is cut to its first 320, so a 500-character body
        /// becomes 320 characters; Content must be non-null, since its Length is read.
        /// </summary>
        public static MessageZhihui ToMessage(ZhihuiInfo info)
        {
            var message = new MessageZhihui()
            {
                Title = info.Title,
                Content = info.Content.Length > 320
                    ? info.Content.Substring(0, 320)
                    : info.Content,
                Type = info.ContentType,
                GroupChatID = info.ChatId,
                ZhihuiId = info.ZhihuiID
            };

            return message;
        }
    }
}
